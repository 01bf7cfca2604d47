/*
 * Turns the outcomes gathered by earlier panel diagnostic steps into one summary verdict.
 * Mismatches between the configured user code, panel settings, port and serial number and the
 * panel's stored configuration become warning notes. A chain of checks on the probe, TFTP database
 * mode, HTTP probe and ping results then picks one explanatory message, and the first matching
 * case wins. Only a valid probe together with a valid database mode gives Success; every other
 * path returns Fail, and both use the shared summary headline.
 */
using System.Threading.Tasks;
using Fenrevel.RennoVex.Panels;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration.PanelFlash;
using Resources = Fenrevel.Localization.Resources;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    internal sealed class PanelSummaryStep : DiagnosticStep
    {
        private readonly string _serialNumber;
        private readonly int _portNumber;
        private readonly string _userCode;
        /// <summary>
        /// Held by reference, so values that earlier steps write after construction are visible
        /// when RunAsync runs; this step must therefore run after those steps.
        /// </summary>
        private readonly PanelDiagnosticResults _results;

        public PanelSummaryStep(PanelDiagnosticSettings settings, PanelDiagnosticResults results)
            : base(Resources.Calculating_summary)
        {
            _serialNumber = settings.SerialNumber;
            _portNumber = settings.PortNumber;
            _userCode = settings.UserCode;
            _results = results;
        }

        public override async Task<DiagnosticStepResult> RunAsync()
        {
            var userCodeMessage = string.Empty;
            var portMessage = string.Empty;
            var serialNumberMessage = string.Empty;
            var panelSettingsMessage = string.Empty;

            // Without a panel configuration in the TFTP result, all four messages stay empty and
            // no notes are produced.
            if (_results.TftpResult.Panel != null)
            {
                userCodeMessage = PanelConfigurationDetails.GetUserCodeDetails(_results.TftpResult.Panel, _userCode);
                portMessage = PanelConfigurationDetails.GetPortNumberDetails(_results.TftpResult.Panel, _portNumber);
                serialNumberMessage = PanelConfigurationDetails.GetSerialNumberDetails(_results.TftpResult.Panel, _serialNumber);
                panelSettingsMessage = PanelConfigurationDetails.GetPanelSettingDetails(_results.TftpResult.Panel); 
            }

            var combinedConfigMessage = userCodeMessage + panelSettingsMessage + portMessage + serialNumberMessage;

            // Stays null when every message is empty, so the details carry no notes list rather
            // than an empty one.
            var notes = default(List<DiagnosticStepNotesDetails>);
            if (!string.IsNullOrEmpty(combinedConfigMessage))
            {
                notes = new List<DiagnosticStepNotesDetails>();

                // Each non-empty message becomes its own Warning note, in the order user code,
                // panel settings, port, serial number.
                if (!string.IsNullOrEmpty(userCodeMessage)) { notes.Add(new DiagnosticStepNotesDetails(userCodeMessage, DiagnosticStepResultSeverity.Warning)); }
                if (!string.IsNullOrEmpty(panelSettingsMessage)) { notes.Add(new DiagnosticStepNotesDetails(panelSettingsMessage, DiagnosticStepResultSeverity.Warning)); }
                if (!string.IsNullOrEmpty(portMessage)) { notes.Add(new DiagnosticStepNotesDetails(portMessage, DiagnosticStepResultSeverity.Warning)); }
                if (!string.IsNullOrEmpty(serialNumberMessage)) { notes.Add(new DiagnosticStepNotesDetails(serialNumberMessage, DiagnosticStepResultSeverity.Warning)); }
            }

            // await a delay here just so the above has time to update the UI before we move on to checking the probe state result
            // if we don't do this, the panel configuration details will popup out of sequence and then just pop in a second
            // later and feel out of place with the rest of the diagnostics screen
            await Task.Delay(1);

            // Null until a branch assigns it; the success branch uses ??= to detect whether a ping
            // note was already added.
            var resultMessage = default(string);

            // These two probe states are checked before any port result, so they take precedence
            // over every other outcome.
            if (_results.ProbeResult == ProbeState.ServerNotRunning)
            {
                resultMessage = Resources.An_error_has_been_detected_on_this_computer_The_service_software_is_not_running_Please_review_the_Current_State_and_select_the_start_Start_Service_option;
            }
            else if (_results.ProbeResult == ProbeState.Dirty)
            {
                resultMessage = Resources.The_information_configured_for_this_panel_has_not_been_saved_Please_save_the_configuration_then_run_the_diagnostics;
            }
            else if (_results.TftpResult.DbMode == DBMode.Valid && _results.ProbeResult == ProbeState.Valid)
            {
                if (!_results.PingResult)
                {
                    resultMessage = Resources.Communications_with_the_panel_are_normal + Environment.NewLine;
                    resultMessage += Resources.The_ping_operation_does_not_affect_normal_operations_with_the_panel_This_test_is_for_diagnostic_purposes_only;
                }

                if (_results.HttpResult != HttpProbeState.Valid)
                {
                    // Starts from the normal-communications text only when the ping branch set
                    // nothing, so that text is not repeated.
                    resultMessage ??= Resources.Communications_with_the_panel_are_normal;
                    resultMessage += Environment.NewLine + Resources.The_Port_80_operation_does_not_affect_normal_operations_with_the_panel_This_test_is_for_diagnostic_purposes_only;
                }

                resultMessage ??= Resources.All_diagnostic_tests_have_been_successfully_completed;

                return DiagnosticStepResult.Success(TestResults, new DiagnosticStepResultDetails(resultMessage, notes));
            }
            else if (_results.HttpResult == HttpProbeState.NotAPanel)
            {
                resultMessage = Resources.Proper_communications_could_not_be_established_with_the_panel_The_Port_80_test_indicated_this_is_not_a_compatible_fire_panel;
            }
            else if (_results.TftpResult.DbMode == DBMode.Invalid)
            {
                resultMessage = Resources.The_data_returned_in_the_port_69_test_was_not_the_expected_data;
            }
            else if (_results.ProbeResult == ProbeState.Unknown)
            {
                resultMessage = Resources.The_panel_software_version_is_not_compatible_Please_upgrade_the_panel_software;
            }
            else if (_results.TftpResult.DbMode == DBMode.Nonexistant)
            {
                resultMessage = Resources.It_appears_that_the_connection_to_port_69_on_the_panel_was_blocked_;
            }
            else if (_results.TftpResult.DbMode == DBMode.Inaccessible)
            {
                resultMessage = Resources.The_test_results_indicate_User_Code_configured_for_this_panel_is_incorrect_Please_verify_the_settings_match_the_panel_configuration;
            }
            else if (_results.ProbeResult == ProbeState.Duplicate)
            {
                resultMessage =
                    Resources.The_test_results_indicate_the_User_Code_configured_for_this_panel_is_in_use_Please_review_the_each_of_the_individual_test_results_and_the_User_code_Configuration_ensure_it_matched_the_panel_configuration;
            }
            else if (_results.ProbeResult == ProbeState.Refused)
            {
                // A refusal with neither HTTP nor TFTP valid gives the port-refused text,
                // formatted with the configured port number.
                if (_results.HttpResult != HttpProbeState.Valid && _results.TftpResult.DbMode != DBMode.Valid)
                {
                    resultMessage = string.Format(Resources.The_connection_to_port_placeholder0_was_refused_This_means_something_is_there_but_there_is_not_enough_information_to_be_sure_it_is_a_panel, _portNumber);
                }
                else
                {
                    // With no panel configuration this value is null, the comparison is false, and
                    // the no-connection text is used with portMessage, which is then empty.
                    var activeConnection = _results.TftpResult.Panel?.GetStruct<EthernetId>().PcConnectionPort;
                    // Equal ports point to no free connection on the panel; unequal ports point to
                    // a port mismatch, which is explained by appending portMessage.
                    if (activeConnection == _portNumber)
                    {
                        resultMessage = Resources.Test_results_indicate_the_panel_does_not_have_an_available_connection_This_may_be_the_result_of_two_different_devices_;
                    }
                    else
                    {
                        resultMessage = Resources.No_connection_is_possible + portMessage;
                    }
                }
            }
            else if (_results.TftpResult.DbMode == DBMode.Valid || _results.ProbeResult == ProbeState.Valid)
            {
                if (_results.ProbeResult != ProbeState.Valid)
                {
                    // A nonexistent probe result is explained by the same port comparison as the
                    // refused case.
                    if (_results.ProbeResult == ProbeState.Nonexistant)
                    {
                        var activeConnection = _results.TftpResult.Panel?.GetStruct<EthernetId>().PcConnectionPort;
                        if (activeConnection == _portNumber)
                        {
                            resultMessage = Resources.As_the_Port_32000_test_was_unable_to_connect_to_the_panel_it_appears_that_either_the_panel_does_not_have_available_connections_or_Port_32000_is_blocked_on_the_network;
                        }
                        else
                        {
                            resultMessage = Resources.No_connection_is_possible + portMessage;
                        }
                    }
                    else
                    {
                        resultMessage = Resources.Unable_to_determine_exact_reason_for_failure;
                    }
                }
                else if (_results.TftpResult.DbMode == DBMode.Nonexistant)
                {
                    resultMessage = Resources.Either_port_69_is_blocked_or_in_use_on_the_panel_If_subsequent_tests_show_the_same_results_then_port_69_is_likely_blocked_on_the_network;
                }
                else
                {
                    resultMessage = Resources.Unable_to_determine_exact_reason_for_failure;
                }
            }
            else if (_results.HttpResult == HttpProbeState.Valid)
            {
                resultMessage = Resources.The_results_indicated_that_this_is_a_fire_panel_but_both_Port_69_and_Port_32000_are_blocked_on_the_network;
            }
            else
            {
                resultMessage = Resources.Unable_to_determine_connection_issues_Please_review_the_individual_test_results;
            }

            var resultDetails = new DiagnosticStepResultDetails(resultMessage, notes);

            // Every non-success path ends here with a Fail result under the summary headline,
            // carrying the chosen message and any notes.
            return DiagnosticStepResult.Fail(TestResults, resultDetails);
        }
    }
}
