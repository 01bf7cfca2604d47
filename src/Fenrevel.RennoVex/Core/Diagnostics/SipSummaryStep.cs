/*
 * Summary for the Sip workflow: reports Success when the earlier ping succeeded, and otherwise a
 * Warning with a reachability note; it never reports Fail.
 */
using Resources = Fenrevel.Localization.Resources;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    internal sealed class SipSummaryStep : DiagnosticStep
    {
        private readonly DiagnosticResults _results;

        public SipSummaryStep(DiagnosticResults results)
            : base(Resources.Calculating_summary)
        {
            _results = results;
        }

        public override async Task<DiagnosticStepResult> RunAsync()
        {
            // Yields once before reading the ping result, so the method completes asynchronously.
            await Task.Delay(1);

            return _results.PingResult
                ? DiagnosticStepResult.Success(TestResults)
                : DiagnosticStepResult.Warn(TestResults, new DiagnosticStepResultDetails(Resources.Device_not_reachable_verify_that_PING_isnt_blocked_on_the_network, null));
        }
    }
}
