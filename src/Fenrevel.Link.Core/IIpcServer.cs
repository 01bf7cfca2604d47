using System;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// IpcServer interface
    /// </summary>
    public interface IIpcServer : IDisposable
    {
        /// <summary>
        /// Occurs when [recipients clear request received].
        /// </summary>
        event EventHandler<ClientRecipientsRequest> RecipientsClearRequestReceived;
        /// <summary>
        /// Occurs when [client recipients request received].
        /// </summary>
        event EventHandler<ClientRecipientsRequest> ClientRecipientsRequestReceived;
        /// <summary>
        /// Occurs when [configuration map request received].
        /// </summary>
        event EventHandler<ConfigurationMapRequest> ConfigurationMapRequestReceived;
        /// <summary>
        /// Occurs when [probe status request received].
        /// </summary>
        event EventHandler<ProbeStatusRequest> ProbeStatusRequestReceived;
        /// <summary>
        /// Occurs when [system status request received].
        /// </summary>
        event EventHandler<SystemStatusRequest> SystemStatusRequestReceived;
        /// <summary>
        /// Occurs when [download database request received].
        /// </summary>
        event EventHandler<DownloadDatabaseRequest> DownloadDatabaseRequestReceived;
        /// <summary>
        /// Occurs when [counter request received].
        /// </summary>
        event EventHandler<CounterRequest> CounterRequestReceived;
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Writes the description update.
        /// </summary>
        /// <param name="response">The response.</param>
        void WriteDescriptionUpdate(DescriptionUpdateResponse response);
    }
}
