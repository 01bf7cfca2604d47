/*
 * Serves IPC status requests for the link from the server's state. The constructor subscribes both
 * handlers before starting the IPC server, and Dispose unsubscribes them before disposing it. A
 * system status request is filled in a fixed order: the cloud address, one attribute per local
 * signal, an optional license-count warning, the alternate hostname, then a connection entry per
 * panel and a serial-number entry per device. Probe requests are answered by a lookup on the
 * server. Description updates from IntelliViewLink are passed straight through to the IPC server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core;
using Fenrevel.Localization;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.FenrevelServer;

namespace Fenrevel.IntelliViewLinkService
{
    internal sealed class MailSlots : IDisposable
    {
        private readonly DataStore _store;
        private readonly Server _fenrevelServer;
        private readonly IIpcServer _server;
        private readonly bool _ipaSupport;

        public MailSlots(DataStore store, Server server, bool ipaSupport)
        {
            _ipaSupport = ipaSupport;
            _fenrevelServer = server;
            _store = store;
            _server = new IpcServer(ProductTypeId.IntelliViewLink);
            _server.SystemStatusRequestReceived += SystemStatusRequestReceived;
            _server.ProbeStatusRequestReceived += ProbeStatusRequestReceived;

            _server.Start();
        }

        public void Dispose()
        {
            _server.SystemStatusRequestReceived -= SystemStatusRequestReceived;
            _server.ProbeStatusRequestReceived -= ProbeStatusRequestReceived;
            _server?.Dispose();
        }

        public void WriteDescriptionUpdate(string address, string description)
        {
            _server.WriteDescriptionUpdate(new DescriptionUpdateResponse(address, description));
        }

        /// <summary>
        /// Example: with _ipaSupport false, "IPA12" and "IPX7" are unsupported and "PNL1" is not.
        /// The name needs at least three characters, or Substring throws.
        /// </summary>
        private bool Unsupported(string name)
        {
            return !_ipaSupport && (name.Substring(0, 3) == "IPA" || name.Substring(0, 3) == "IPX");
        }

        private void SystemStatusRequestReceived(object sender, SystemStatusRequest request)
        {
            request.LinkAttributes.Add(new Tuple<string, string>("address", _fenrevelServer.CloudAddress));
            // Connection and configuration trouble signals map to fixed attribute names. Any other
            // signal is named from its key, so key "7" becomes "Signal7Trouble".
            foreach (KeyValuePair<string, LocalSignal> keyValuePair in _fenrevelServer.LocalSignals)
            {
                switch (keyValuePair.Value.Type)
                {
                    case SignalTypeId.IntelliViewConnectionTrouble:
                        request.LinkAttributes.Add(new Tuple<string, string>("connectionTrouble", keyValuePair.Value.Name));
                        break;
                    case SignalTypeId.IntelliViewConfigurationTrouble:
                        request.LinkAttributes.Add(new Tuple<string, string>("configurationTrouble", keyValuePair.Value.Name));
                        break;
                    default:
                        request.LinkAttributes.Add(
                            new Tuple<string, string>(string.Format(CultureInfo.InvariantCulture, "Signal{0}Trouble", keyValuePair.Key), keyValuePair.Value.Name));
                        break;
                }
            }

            // Read from the store, where OnLicenseUpdate writes it; a license update must have
            // arrived first.
            ServerLicenseData serverLicenseData = _store.LicenseData;
            // Example: LicenseCount 8 and PanelCount 10 adds a warning with 2 as the placeholder
            // value.
            if (serverLicenseData.SubscriptionEnforced && !serverLicenseData.SubscriptionExpired &&
                serverLicenseData.LicenseCount < _fenrevelServer.PanelCount)
            {
                request.LinkAttributes.Add(new Tuple<string, string>("licenseCountTrouble",
                    string.Format(CultureInfo.CurrentCulture, Resources.Panel_license_count_exceeded_Delete_placeholder0_panels,
                        _fenrevelServer.PanelCount - serverLicenseData.LicenseCount)));
            }

            request.LinkAttributes.Add(new Tuple<string, string>("alternateHostname", _fenrevelServer.CloudAlternateHostname));

            Dictionary<string, bool> panelStatus = new Dictionary<string, bool>();
            _fenrevelServer.PanelStatus(panelStatus);
            foreach (KeyValuePair<string, bool> keyValuePair in panelStatus)
            {
                // A true status means the panel connected and gives an empty message. A false
                // status gives the SED-license text for unsupported IPA/IPX names and the
                // communication text otherwise.
                request.PanelStatus.Add(new DeviceStatus(keyValuePair.Key, "connectionTrouble", true,
                    keyValuePair.Value
                        ? string.Empty
                        : Unsupported(keyValuePair.Key)
                            ? Resources.Panel_not_available_when_using_SED_license
                            : Resources.Unable_to_Communicate_with_Panel));
            }

            Dictionary<string, bool> serialNumberStatus = new Dictionary<string, bool>();
            _fenrevelServer.SerialNumberStatus(serialNumberStatus);
            foreach (KeyValuePair<string, bool> keyValuePair in serialNumberStatus)
            {
                string mismatchedSerialNumber = Resources.Mismatched_serial_number + Environment.NewLine +
                                                Resources.Must_restart_PC_after_panel_configuration_update;
                // Here a true value marks a mismatch and carries the restart message; false gives
                // an empty message.
                request.PanelStatus.Add(new DeviceStatus(keyValuePair.Key, "serialNumberTrouble", true,
                    keyValuePair.Value ? mismatchedSerialNumber : string.Empty));
            }
        }

        private void ProbeStatusRequestReceived(object sender, ProbeStatusRequest request)
        {
            request.Status = _fenrevelServer.LookupProbeStatus(request.Address);
        }

    }
}
