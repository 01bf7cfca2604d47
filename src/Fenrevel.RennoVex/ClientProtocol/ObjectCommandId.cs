namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Device commands for a device at a server.
    /// </summary>
    public enum ObjectCommandId
    {
        /// <summary>
        /// Silence a device command.
        /// </summary>
        Silence = 0,

        /// <summary>
        /// Reset a device command.
        /// </summary>
        Reset,

        /// <summary>
        /// Drill a device command.
        /// </summary>
        Drill,

        /// <summary>
        /// Disable a device command.
        /// </summary>
        Disable,

        /// <summary>
        /// Enable a device command.
        /// </summary>
        Enable,

        /// <summary>
        /// Activate a device command.
        /// </summary>
        Activate,

        /// <summary>
        /// Persistent activate command.
        /// </summary>
        PersistentActivate,

        /// <summary>
        /// Persistent deactivate command.
        /// </summary>
        PersistentDeactivate,

        /// <summary>
        /// Zone disable inputs command.
        /// </summary>
        ZoneDisableInputs,

        /// <summary>
        /// Zone disable outputs command.
        /// </summary>
        ZoneDisableOutputs,

        /// <summary>
        /// Zone disable all command.
        /// </summary>
        ZoneDisableAll,

        /// <summary>
        /// Zone enable inputs command.
        /// </summary>
        ZoneEnableInputs,

        /// <summary>
        /// Zone enable outputs command.
        /// </summary>
        ZoneEnableOutputs,

        /// <summary>
        /// Zone enable all command.
        /// </summary>
        ZoneEnableAll,

        /// <summary>
        /// Initiate device discovery from a device command.
        /// </summary>
        DiscoverDevices,

        /// <summary>
        /// Initiate non-device object discovery command to a device.
        /// </summary>
        DiscoverObjects,

        /// <summary>
        /// Add a notify to another device
        /// </summary>
        AddNotify,

        /// <summary>
        /// Remove a notify from a device
        /// </summary>
        RemoveNotify,

        /// <summary>
        /// Clear all states command
        /// </summary>
        Clear
    }
}
