/*
 * Runs the signaling communications probe against the panel, stores the ProbeState in the shared
 * results, and then maps that state to success, warning or failure. Studio mode and link mode map
 * the states differently. The Studio path reads TftpResult, with its DbMode and its Panel
 * database, which the TFTP step stores earlier in the workflow. The step therefore depends on that
 * step having run first.
 */
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

internal sealed class CommunicationsDiagnosticStep : DiagnosticStep
{
    private readonly IDiagnostics _diagnostics;
    private readonly string _ipAddress;
    private readonly int _portNumber;
    private readonly PanelDiagnosticResults _results;
    private readonly string _userCode;

    public CommunicationsDiagnosticStep(PanelDiagnosticSettings settings, PanelDiagnosticResults results)
        : base(Resources.Panel_signaling_communications_in_progress)
    {
        _diagnostics = settings.DiagnosticsInterface;
        _ipAddress = settings.TargetIPAddress;
        _userCode = settings.UserCode;
        _portNumber = settings.PortNumber;
        _results = results;
    }

    /// <summary>
    /// Scans the panel's user profiles for the first one whose UserCode equals the configured code
    /// and returns whether bit 0x1000 of its AccessFlags is set. For example, flags of 0x1001 give
    /// true. No matching profile gives false.
    /// </summary>
    private bool IsSupervised
    {
        get
        {
            foreach (var user in _results.TftpResult.Panel.GetStruct<PanelFlash.UserProfiles>().Profiles)
            {
                if (_userCode == user.UserCode)
                {
                    return ((long)user.AccessFlags & 0x1000L) != 0L;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Reads the PC connection port from the panel database again on every access.
    /// </summary>
    private int PanelPort => _results.TftpResult.Panel.GetStruct<PanelFlash.EthernetId>().PcConnectionPort;

    /// <summary>
    /// Maps a probe state to a result using the panel database. Valid gives success and Unusable
    /// gives a compatibility failure. With a valid database, the configured port is then compared
    /// with the panel's port. For example, a panel port of 3001 against a configured 3000 fails
    /// with both ports in the message. Without a valid database, the result is a warning if the
    /// server runs on this computer, otherwise a failure.
    /// </summary>
    private DiagnosticStepResult StudioResult(ProbeState result)
    {
        if (result == ProbeState.Valid)
        {
            return DiagnosticStepResult.Success(Resources.Connected_to_port_placeholder0_and_established_signaling_communications.FormatCurrentCulture(_portNumber));
        }

        if (result == ProbeState.Unusable)
        {
            return DiagnosticStepResult.Fail(Resources.Connected_to_port_placeholder0_and_communications_failed_due_to_panel_compatibility_Ensure_version_6_or_later.FormatCurrentCulture(_portNumber));
        }

        if (_results.TftpResult.DbMode == DBMode.Valid)
        {
            if (PanelPort == _portNumber)
            {
                // The supervised case is the only one with a matching port that can end in a
                // warning, and only when the server runs on this computer.
                if (IsSupervised)
                {
                    return _diagnostics.IsServerRunningThisComputer()
                        ? DiagnosticStepResult.Warn(Resources.The_Studio_was_unable_to_connect_to_port_placeholder0_on_the_panel_.FormatCurrentCulture(_portNumber))
                        : DiagnosticStepResult.Fail(Resources.The_Studio_was_unable_to_connect_to_port_placeholder0_on_the_panel_As_this_panel_1.FormatCurrentCulture(_portNumber, _portNumber));
                }

                return DiagnosticStepResult.Fail(Resources.The_Studio_was_unable_to_connect_to_port_placeholder0_on_the_panel_.FormatCurrentCulture(_portNumber));
            }

            return DiagnosticStepResult.Fail(Resources.The_LAN_Settings_PC_Connect_Port_configured_in_the_panel_.FormatCurrentCulture(PanelPort, _portNumber));
        }

        return _diagnostics.IsServerRunningThisComputer()
            ? DiagnosticStepResult.Warn(Resources.The_Studio_was_unable_to_connect_to_port_placeholder0_on_the_panel_.FormatCurrentCulture(_portNumber))
            : DiagnosticStepResult.Fail(Resources.The_Studio_failed_to_connect_to_port_placeholder0_on_the_panel_.FormatCurrentCulture(_portNumber));
    }

    /// <summary>
    /// Valid returns success at once. Every other listed state picks its own message.
    /// </summary>
    private DiagnosticStepResult LinkResult(ProbeState result)
    {
        string message = null;
        switch (result)
        {
            case ProbeState.Valid:
                return DiagnosticStepResult.Success(Resources.Connected_to_port_placeholder0_and_established_signaling_communications.FormatCurrentCulture(_portNumber));
            case ProbeState.Unusable:
                message = Resources.Connected_to_port_placeholder0_and_communications_failed_due_to_panel_compatibility_Ensure_version_6_or_later.FormatCurrentCulture(_portNumber);
                break;
            case ProbeState.Refused:
                message = Resources.Connection_refused_on_port_placeholder0_on_the_panel.FormatCurrentCulture(_portNumber);
                break;
            case ProbeState.Nonexistant:
                message = Resources.Unable_to_connect_to_port_placeholder0_on_the_panel_for_signaling_communication.FormatCurrentCulture(_portNumber);
                break;
            case ProbeState.GotResponse:
                message = Resources.Logged_in_to_panel_but_did_not_establish_communications_Check_if_service_is_still_running;
                break;
            case ProbeState.Inaccessible:
                message = Resources.Connected_to_port_placeholder0_and_failed_to_log_in_due_to_user_ID_or_password_user_code_failure.FormatCurrentCulture(_portNumber);
                break;
            case ProbeState.TimedOut:
                message = Resources.Communications_timeout;
                break;
            case ProbeState.NoAddress:
                message = Resources.Address_not_found_in_database;
                break;
        }

        // Inaccessible is the only state downgraded to a warning. Every other non-Valid state
        // fails, and a state not listed in the switch fails with a null message.
        return result != ProbeState.Inaccessible
            ? DiagnosticStepResult.Fail(message)
            : DiagnosticStepResult.Warn(message);
    }

    /// <summary>
    /// Stores the probe state before choosing a branch, so the shared results hold it whichever
    /// mapping formats the message.
    /// </summary>
    public override async Task<DiagnosticStepResult> RunAsync()
    {
        var result = await _diagnostics.CommunicationsProbe(_ipAddress, _userCode, _portNumber);
        _results.ProbeResult = result;
        if (_diagnostics.IsStudio)
        {
            return StudioResult(result);
        }

        return LinkResult(result);
    }
}
