/*
 * Probes port 80 on the target address and stores the HttpProbeState in the shared results. Valid
 * gives success. Every other state gives a warning, never a failure, so an HTTP problem on its own
 * doesn't fail the workflow.
 */
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

internal sealed class HttpDiagnosticStep : DiagnosticStep
{
    private readonly string _ipAddress;
    private readonly PanelDiagnosticResults _results;

    public HttpDiagnosticStep(IDiagnosticSettings settings, PanelDiagnosticResults results)
        : base(Resources.Port_80_communications_in_progress)
    {
        _ipAddress = settings.TargetIPAddress;
        _results = results;
    }

    public override async Task<DiagnosticStepResult> RunAsync()
    {
        // An address string that IPAddress.Parse can't read throws here, before any probe runs and
        // before HttpResult is set.
        var result = await PanelDiagnostics.HttpStatusAsync(_ipAddress);
        _results.HttpResult = result;
        string message = null;
        switch (result)
        {
            case HttpProbeState.Valid:
                return DiagnosticStepResult.Success(Resources.Port_80_communications_indicates_valid_panel);
            case HttpProbeState.GeneralFailure:
                message = Resources.Port_80_unexpected_failure;
                break;
            case HttpProbeState.NotAPanel:
                message = Resources.Connected_to_port_80_response_indicates_not_a_fire_panel;
                break;
            case HttpProbeState.CantConnect:
                message = Resources.Unable_to_connect_to_port_80;
                break;
        }

        // A state not listed in the switch reaches this warning with a null message.
        return DiagnosticStepResult.Warn(message);
    }
}
