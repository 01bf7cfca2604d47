/*
 * Two-step workflow: the base constructor adds Ping as step 0, then this constructor adds
 * SipSummaryStep as step 1.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public sealed class SipDiagnosticsWorkflow : DiagnosticsWorkflow
    {
        public SipDiagnosticsWorkflow(
            IDiagnosticSettings settings,
            DiagnosticResults results)
            : base(settings, results)
        {
            AddStep(new SipSummaryStep(results));
        }
    }
}
