using System.Xml;
using Fenrevel.Panels.Common.Discovery;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// An interface describing a customer-specific client connection to a Fenrevel panel. It can receive
    /// network events from the panel and pass them to the client UI.
    /// </summary>
    public interface IClientPanelConnection
    {
        /// <summary>
        /// Called when the connection to the remote host is either established or failed for some reason.
        /// The connection is retained until Stop() is called.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="success">True if the connection was created and logged in, otherwise false</param>
        void OnLoginResponse(ClientConnection connection, bool success);

        /// <summary>
        /// Called when the connection changes state (e.g. connected to disconnected)
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="state">The new state of the connection</param>
        void OnConnectionState(ClientConnection connection, ConnectionState state);

        /// <summary>
        /// Called when events are received from the remote host.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="evt">The event received from the panel</param>
        void OnEvent(ClientConnection connection, Event evt);

        /// <summary>
        /// Called when the smoke mask is sent/changed by the panel
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="id">ID of the MZGS</param>
        /// <param name="zones">List of the zone numbers in the smoke mask</param>
        void OnSmokeMask(ClientConnection connection, string id, List<int> zones);

        /// <summary>
        /// Called when the silence state of the panel changes
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="state">The silence state (silenced or not)</param>
        void OnSilenceState(ClientConnection connection, SilenceState state);

        /// <summary>
        /// Called when the silence state of the panel is automatically changed
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        void OnResound24Hour(ClientConnection connection);

        /// <summary>
        /// Called when the refresh command completes.
        /// </summary>
        void OnRefreshEnd();

        /// <summary>
        /// Called when a remote data packet has been retrieved. This packet contains
        /// data specifically used by the remote client and its data types are defined with
        /// strings. A list of these types is available as part of the discovery command
        /// response.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="remoteData">The data package received from the panel.</param>
        void OnRemoteData(ClientConnection connection, RemoteData remoteData);

        /// <summary>
        /// Called when a heartbeat is received from the panel. These are sent periodically while
        /// the connection is established.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="serialNumber">The serial number of this panel</param>
        void OnHeartbeat(ClientConnection connection, string serialNumber);

        /// <summary>
        /// The remote panel's version number
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="version">The firmware version of the panel</param>
        void OnVersion(ClientConnection connection, string version);

        /// <summary>
        /// The remote panel's DB version number
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="version">The firmware version of the database</param>
        void OnDBVersion(ClientConnection connection, string version);

        /// <summary>
        /// Called when the command response from the panel is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="tid">Transaction ID number of this command</param>
        /// <param name="errCode">Errorcode of the command</param>
        /// <param name="name">The name of the command being answered</param>
        void OnCmdResponse(ClientConnection connection, uint tid, uint errCode, string name);

        /// <summary>
        /// Called when TFTP data is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="block">Block number of this data</param>
        /// <param name="data">Raw data received</param>
        /// <param name="needsAck">True if the panel expects an ACK, otherwise false.</param>
        void OnTftpData(ClientConnection connection, uint block, byte[] data, bool needsAck);

        /// <summary>
        /// Called when the panel acknowledges data received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="block">Block number of the acknowleded data</param>
        void OnTftpDataAck(ClientConnection connection, uint block);

        /// <summary>
        /// Called when the panel initiates an upload
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="data">Header information of the upload</param>
        void OnTftpHeader(ClientConnection connection, byte[] data);

        /// <summary>
        /// Called when the transfer is done
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        void OnTftpDone(ClientConnection connection);

        /// <summary>
        /// Called when the transfer is aborted
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="reason">Reason why the transfer was aborted</param>
        void OnTftpAbort(ClientConnection connection, string reason);

        /// <summary>
        /// Called when a CS CID message is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="cid">CS CID message</param>
        void OnCsCID(ClientConnection connection, string cid);

        /// <summary>
        /// Called when a CS SIA message is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="sia">CS SIA message</param>
        void OnCsSIA(ClientConnection connection, string sia);

        /// <summary>
        /// Called when a CS transport message is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="begin">true if the message indicated an upload about to happen, false if it is complete</param>
        void OnCsTransportMessage(ClientConnection connection, bool begin);

        /// <summary>
        /// Called when panel status message is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="utid"></param>
        /// <param name="name">Panel name</param>
        /// <param name="serialNumber">Serial number of the panel</param>
        /// <param name="versionId"></param>
        /// <param name="dbVersion">Panel database version</param>
        /// <param name="lastEventSequence"></param>
        /// <param name="rennoVexStatus">RennoVex status code</param>
        void OnPanelStatus(ClientConnection connection, uint utid, string name, string serialNumber, string versionId, uint dbVersion, uint lastEventSequence, uint rennoVexStatus);

        /// <summary>
        /// Received when the panel sends an NTP/SNTP request
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="ntpRequest">NTP Request object</param>
        void OnSntp(ClientConnection connection, NtpHeader ntpRequest);

        /// <summary>
        /// Received when the panel sends walktest status (start/walking/end). 
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="utid">The panel's transaction ID.</param>
        /// <param name="flags">The current state of the walktest.</param>
        /// <param name="duration">The total duration of the walktest in seconds, if applicable.</param>
        void OnWalktest(ClientConnection connection, uint utid, uint flags, uint duration);

        /// <summary>
        /// Received when the panel starts and completes loading its new database via TFTP upload.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="utid">The panel's transaction ID.</param>
        /// <param name="duration">The total duration of the commission process.</param>
        void OnCommission(ClientConnection connection, uint utid, uint duration);

        /// <summary>
        /// Received periodically during the commission process to indicate its current status.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="duration">The amount of time the commission process has been proccessing.</param>
        void OnCommissionTimer(ClientConnection connection, uint duration);

        /// <summary>
        /// Received if the message sent is too large to fit in this libraries buffer.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        void OnOverflow(ClientConnection connection);

        /// <summary>
        /// Received if the message is of a type unknown to this library, i.e. from firmware newer than the library.
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="msg"></param>
        void OnUnknownXml(ClientConnection connection, XmlElement msg);
    }
}
