using Fenrevel.RennoVex.Util;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Client specific object commands.
    /// </summary>
    public enum ClientObjectCommandId
    {
        /// <summary>
        /// Reported device configuration information to the server.
        /// </summary>
        ServerConfigured = 0,

        /// <summary>
        /// Exported device configuration.
        /// </summary>
        ExportConfiguration,

        /// <summary>
        /// Removed a device that existed in configuration.
        /// </summary>
        RemoveDevice
    }

    /// <summary>
    /// Client specific signal commands.
    /// </summary>
    public enum ClientSignalCommandId
    {
        /// <summary>
        /// Signal Ack'd at the client for immediate feedback.
        /// </summary>
        LocalAck = 0,

        /// <summary>
        /// Signal Ack'd at the panel.
        /// </summary>
        PanelAck,

        /// <summary>
        /// Signal removed and considered complete. Used for signals where there is no
        /// correspondent "all clear".
        /// </summary>
        RemoveSignal
    }

}
