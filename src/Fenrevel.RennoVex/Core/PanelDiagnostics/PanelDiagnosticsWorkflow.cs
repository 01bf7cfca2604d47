/*
 * Chooses the diagnostic steps once, in the constructor. In Studio mode on a computer that isn't
 * the server client, the only step is one that points to where diagnostics must run. In every
 * other case, the HTTP, TFTP, communications and summary steps are added.
 */
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

public sealed class PanelDiagnosticsWorkflow : DiagnosticsWorkflow
{
    public PanelDiagnosticsWorkflow(PanelDiagnosticSettings settings, PanelDiagnosticResults results)
        : base(settings, results)
    {
        if (settings.DiagnosticsInterface.IsStudio && !settings.DiagnosticsInterface.IsServerClientThisComputer())
        {
            AddStep(new RunOnMasterDiagnosticStep(settings));
        }
        else
        {
            AddStep(new HttpDiagnosticStep(settings, results));
            // The TFTP step is added before the communications step because the communications
            // step reads the TftpResult that the TFTP step stores.
            AddStep(new TftpDiagnosticStep(settings, results));
            AddStep(new CommunicationsDiagnosticStep(settings, results));
            AddStep(new PanelSummaryStep(settings, results));
        }
    }
}
