using Fenrevel.Panels.Configuration;
using System;
using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// IpcClient interface
    /// </summary>
    public interface IIpcClient : IDisposable
    {
        /// <summary>
        /// Occurs when [message received].
        /// </summary>
        event EventHandler MessageReceived;
        /// <summary>
        /// Occurs when [recipients cleared].
        /// </summary>
        event EventHandler RecipientsCleared;
        /// <summary>
        /// Occurs when [download database received].
        /// </summary>
        event EventHandler DownloadDatabaseReceived;
        /// <summary>
        /// Occurs when [client recipients received].
        /// </summary>
        event EventHandler<ClientRecipientsResponse> ClientRecipientsReceived;
        /// <summary>
        /// Occurs when [configuration request received].
        /// </summary>
        event EventHandler<ConfigurationMapResponse> ConfigurationRequestReceived;
        /// <summary>
        /// Occurs when [probe status received].
        /// </summary>
        event EventHandler<ProbeStatusResponse> ProbeStatusReceived;
        /// <summary>
        /// Occurs when [description update received].
        /// </summary>
        event EventHandler<DescriptionUpdateResponse> DescriptionUpdateReceived;
        /// <summary>
        /// Occurs when [counters received].
        /// </summary>
        event EventHandler<IpcClientComms.CounterResponse> CountersReceived;
        /// <summary>
        /// Gets the client status monitor.
        /// </summary>
        IpcClientStatusMonitor ClientStatusMonitor { get; }
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Requests the clients.
        /// </summary>
        void RequestClients();
        /// <summary>
        /// Clears the recipients.
        /// </summary>
        /// <param name="recipients">The recipients.</param>
        void ClearRecipients(IEnumerable<ClientRecipient> recipients);
        /// <summary>
        /// Writes the database.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="panelData">The panel data.</param>
        void WriteDatabase(string serialNumber, PanelConfiguration panelData);
        /// <summary>
        /// Requests the configuration map.
        /// </summary>
        void RequestConfigurationMap();
        /// <summary>
        /// Requests the probe.
        /// </summary>
        /// <param name="address">The address.</param>
        void RequestProbe(string address);
    }
}
