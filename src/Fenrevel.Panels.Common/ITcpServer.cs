using Fenrevel.Panels.Configuration;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// A many-to-one TCP server. This server allows multiple clients to connect directly with this host to receive
    /// status updates and command the server panel.
    /// </summary>
    public interface ITcpServer
    {
        /// <summary>
        /// The local RennoVex address of the host panel/server.
        /// </summary>
        string LocalAddress { get; set; }

        /// <summary>
        /// The current firmware revision of the host panel/server.
        /// </summary>
        string PanelRevision { get; set; }

        /// <summary>
        /// The configuration for the host panel/server.
        /// </summary>
        PanelConfiguration PanelConfiguration { get; set; }

        /// <summary>
        /// The username that the host panel/server is logged into.
        /// </summary>
        string RemoteUser { get; }

        /// <summary>
        /// The password the host panel/server is logged into.
        /// </summary>
        string RemotePassword { get; }

        /// <summary>
        /// True if the database upload buttons on the panel are allowed, otherwise false.
        /// </summary>
        bool DownloadEnabled { get; set; }

        /// <summary>
        /// True if the database uploads are allowed by the host panel/server, otherwise false
        /// </summary>
        bool DownloadLoggedIn { get; set; }

        /// <summary>
        /// True if the host panel/server is actively receiving a database update from this computer.
        /// </summary>
        bool IsWritingConfiguration { get; }

        /// <summary>
        /// The blob mode of the host panel.
        /// </summary>
        BlobMode BlobMode { get; set; }

        /// <summary>
        /// Sends an event message from the host panel/server to all currently connected and logged in clients.
        /// </summary>
        /// <param name="offnormal"></param>
        /// <param name="ack">True if the event is in acknowledge state, false if trouble</param>
        /// <param name="address">Address of the point which caused the event</param>
        /// <param name="category">Event category; the kind of event that triggered this</param>
        /// <param name="troubleType">See <see cref="EventPointTroubleEnum"/> and <see cref="EventPanelTroubleEnum"/></param>
        /// <param name="eventState">See <see cref="EventState"/></param>
        /// <param name="pointType"></param>
        /// <param name="hardwareType">What kind of hardware is the point</param>
        /// <param name="description">Used by LCD panels, name of the point</param>
        void SendEvent(bool offnormal, bool ack, PointAddress address, int category, int troubleType, EventState eventState, PointFunction pointType, int hardwareType, string description);

        /// <summary>
        /// Notifies all currently connected and logged in clients that a point has been enabled or disabled on the host panel/server.
        /// </summary>
        /// <param name="address">Address of the point being enabled/disabled</param>
        /// <param name="toEnable">True to enable, false to disable</param>
        void Enable(PointAddress address, bool toEnable);

        /// <summary>
        /// Notifies all currently connected and logged in clients that a point has been activated on the host panel/server.
        /// </summary>
        /// <param name="address">Address of the point being activated/restored</param>
        /// <param name="toActivate">True to Activate, false to restore</param>
        void Activate(PointAddress address, bool toActivate);
        
        /// <summary>
        /// Notifies all currently connected and logged in clients that the host panel/server's silence state has been changed.
        /// </summary>
        /// <param name="toSilence">True to silence, false to unsilence</param>
        void SendSilenceStatus(bool toSilence);

        /// <summary>
        /// Notifies all currently connected and logged in clients when a drill has been initiated from the panel.
        /// </summary>
        void SendDrillEvent();

        /// <summary>
        /// Notifies all currently connected and logged in clients when a walk test has been initiated from the panel.
        /// </summary>
        void SendWalkTestStartEvent();

        /// <summary>
        /// Notifies all currently connected and logged in clients when a walk test has ended from the panel.
        /// </summary>
        void SendWalkTestEndEvent();

        /// <summary>
        /// Notifies all currently connected and logged in clients when a silence has been reset from the panel.
        /// </summary>
        void SendResound24HourEvent();
    }
}
