/*
 * Fetches the panel database status with the user code and stores it in the shared results. Valid
 * gives success. Every other state fails, each with its own message. The communications step later
 * reads the stored DbMode and Panel database.
 */
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

internal sealed class TftpDiagnosticStep : DiagnosticStep
{
    private readonly string _ipAddress;
    private readonly PanelDiagnosticResults _results;
    private readonly string _userCode;

    public TftpDiagnosticStep(PanelDiagnosticSettings settings, PanelDiagnosticResults results)
        : base(Resources.Attempting_to_retrieve_panel_database)
    {
        _ipAddress = settings.TargetIPAddress;
        _userCode = settings.UserCode;
        _results = results;
    }

    public override async Task<DiagnosticStepResult> RunAsync()
    {
        var result = await PanelDiagnostics.TftpStatusAsync(_ipAddress, _userCode);
        // Stored before the switch, so the result is available even when this step fails.
        _results.TftpResult = result;
        string message = null;
        switch (result.DbMode)
        {
            case DBMode.Valid:
                return DiagnosticStepResult.Success(Resources.Connected_to_port_69_with_a_valid_User_Code_to_retrieve_the_database);
            case DBMode.Nonexistant:
                message = Resources.Unable_to_connect_to_port_69;
                break;
            case DBMode.Inaccessible:
                message = Resources.Connected_to_port_69_and_failed_to_retrieve_database_due_to_Name_or_User_Code_failure;
                break;
            case DBMode.Invalid:
                message = Resources.Connected_to_port_69_and_failed_to_retrieve_database_due_to_unexpected_error;
                break;
        }

        // A DbMode not listed in the switch fails with a null message.
        return DiagnosticStepResult.Fail(message);
    }
}
