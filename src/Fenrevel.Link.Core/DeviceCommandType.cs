namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Available types
    /// </summary>
    public enum DeviceCommandType
    {
        /// <summary>
        /// Kinds of device command.
        /// </summary>
        Import,
        Diagnostics
    }
}
