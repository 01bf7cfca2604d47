using Fenrevel.Wpf;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents a command that activates a particular kind of device in response to user interface events.
    /// </summary>
    public abstract class DeviceCommand : CommandBase
    {
        /// <summary>
        /// Name is used for display only; commands are looked up by CommandType.
        /// </summary>
        protected DeviceCommand(string name, DeviceCommandType commandType)
        {
            Name = name;
            CommandType = commandType;
        }

        /// <summary>
        /// Gets the command name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the command type.
        /// </summary>
        public DeviceCommandType CommandType { get; }
    }
}
