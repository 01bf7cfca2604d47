using Fenrevel.Panels.Configuration;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// An interface for a customer-specific server connection implementation that implements the 
    /// responses to client commands of a host panel/server.
    /// </summary>
    public interface IServerPanelConnection
    {
        #region Callbacks from the TCP server

        /// <summary>
        /// Called when a client attempts to login
        /// </summary>
        /// <param name="key">Supervised key, blank if sending unsupervised</param>
        /// <param name="loginType">Level of login: <see cref="LoginType.Unsupervised"/> or <see cref="LoginType.Supervised"/></param>
        /// <returns>Pass/fail for login</returns>
        bool OnLoginRequest(string key, LoginType loginType);

        /// <summary>
        /// Called when a client ends their connection with a logout
        /// </summary>
        /// <returns>Pass/fail for logout</returns>
        bool OnLogoutRequest();

        /// <summary>
        /// Called when an event is reported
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
        void OnEvent(bool offnormal, bool ack, PointAddress address, int category, int troubleType, EventState eventState, PointFunction pointType, int hardwareType, string description);

        /// <summary>
        /// Called when a client saves new configuration values to the panel
        /// </summary>
        /// <param name="configuration">The configuration the client provided to be saved in the panel.</param>
        void OnConfigurationChanged(PanelConfiguration configuration);

        /// <summary>
        /// Called when a client successfully logs in or logs out
        /// </summary>
        /// <param name="supervisedIndex">The index of the panel in the configuration which the client logged in/out of.</param>
        /// <param name="pcConnectInEffect">Whether a PC connection is in effect</param>
        void OnPcConnectTrouble(int supervisedIndex, bool pcConnectInEffect);

        /// <summary>
        /// Called when a drill is requested by the client
        /// </summary>
        /// <returns>True if drill performed, false if not</returns>
        bool OnDrillRequest();

        /// <summary>
        /// Called when a silence is requested by the client
        /// </summary>
        /// <returns>True if silence performed, false if not</returns>
        bool OnSilenceRequest();

        /// <summary>
        /// Called when a reset is requested by the client
        /// </summary>
        /// <returns>True if reset performed, false if not</returns>
        bool OnFireResetRequest();

        /// <summary>
        /// Called when an ECS Reset is requested by the client
        /// </summary>
        /// <returns>True if reset performed, false if not</returns>
        bool OnEcsResetRequest();

        /// <summary>
        /// Called when a zone disable/enable is requested by the client
        /// </summary>
        /// <param name="zone">The name of the zone to disable or enable</param>
        /// <param name="enable">If the zone should be enabled</param>
        /// <param name="isinput">If the input point of the zone should be included</param>
        /// <param name="isoutput">If the output point of the zone should be included</param>
        /// <returns>True if the host handled the request successfully, false if there was an error.</returns>
        bool OnDisableRequest(string zone, bool enable, bool isinput, bool isoutput);

        /// <summary>
        /// Called when a point disable/enable is requested by the client
        /// </summary>
        /// <param name="point">The name of the point to disable or enable</param>
        /// <param name="enable">Whether the point should be enabled or disabled</param>
        /// <returns>True if the host handled the request successfully, false if there was an error.</returns>
        bool OnDisableRequest(string point, bool enable);

        /// <summary>
        /// Called when a point activation is requested by the client
        /// </summary>
        /// <param name="point">Name of the point to activate</param>
        /// <param name="active">Whether the point is active or needs activated</param>
        /// <returns>True if the host handled the request successfully, false if there was an error.</returns>
        bool OnActivateRequest(string point, bool active);

        /// <summary>
        /// Called when an acknowledge is requested by the client
        /// </summary>
        /// <param name="point">Name of the point to ack</param>
        /// <returns>True if the host handled the request successfully, false if there was an error.</returns>
        bool OnAckRequest(string point);

        /// <summary>
        /// Called when a client requests detector status
        /// </summary>
        /// <param name="csv"></param>
        /// <param name="status">The file contents of the detector status file</param>
        /// <returns>Pass/fail</returns>
        bool GetDetectorStatus(bool csv, out string status);

        /// <summary>
        /// Called when a client requests history file
        /// </summary>
        /// <param name="csv">If the requested file is in CSV format, otherwise it should be processed as XML</param>
        /// <param name="history">The file contents</param>
        /// <returns></returns>
        bool GetHistoryFile(bool csv, out string history);

        #endregion
    }
}
