/*
 * Tests nothing. It completes at once with a warning that names the server client's IP address as
 * the place to run diagnostics. Its progress text is empty.
 */
using Fenrevel.Localization;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

internal sealed class RunOnMasterDiagnosticStep : DiagnosticStep
{
    private readonly PanelDiagnosticSettings _settings;

    public RunOnMasterDiagnosticStep(PanelDiagnosticSettings settings)
        : base(string.Empty)
    {
        _settings = settings;
    }

    public override Task<DiagnosticStepResult> RunAsync() => Task.FromResult(DiagnosticStepResult.Warn(Resources.Diagnostic_testing_must_be_performed_on_the_PC_with_the_Server_IP_Address_of_placeholder0.FormatCurrentCulture(_settings.DiagnosticsInterface.GetServerClientIPAddress())));
}
