/*
 * First step of each DiagnosticsWorkflow: pings the target address and records the outcome in the
 * shared results for the summary steps to read.
 */
using Resources = Fenrevel.Localization.Resources;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    internal sealed class Ping : DiagnosticStep
    {
        private readonly string _ipAddress;
        private readonly DiagnosticResults _results;

        public Ping(
            IDiagnosticSettings settings,
            DiagnosticResults results)
            : base(Resources.Ping_in_Progress)
        {
            _ipAddress = settings.TargetIPAddress;
            _results = results;
        }

        public override async Task<DiagnosticStepResult> RunAsync()
        {
            // Success requires the helper's result to equal Retries (4); any other value, e.g. 3,
            // counts as a failed ping.
            var success = (await Diagnostics.PingAsync(_ipAddress)) == Diagnostics.Retries;

            // Written before returning, so a later summary step can see it.
            _results.PingResult = success;

            return success
                ? DiagnosticStepResult.Success(string.Format(Resources.Received_a_ping_response_from_IP_address_placeholder0, _ipAddress))
                : DiagnosticStepResult.Warn(string.Format(Resources.IP_address_placeholder0_did_not_respond_to_a_ping, _ipAddress), null);
        }
    }
}
