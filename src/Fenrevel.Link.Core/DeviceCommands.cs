using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// A facility to manage device commands.
    /// </summary>
    public sealed class DeviceCommands
    {
        private readonly Dictionary<DeviceCommandType, DeviceCommand> _commands
            = new Dictionary<DeviceCommandType, DeviceCommand>();

        /// <summary>
        /// Registers the specified device command.
        /// </summary>
        /// <param name="command">The <see cref="DeviceCommand"/> to register.</param>
        public void Register(DeviceCommand command) => _commands.TryAdd(command.CommandType, command);

        /// <summary>
        /// Gets the <see cref="DeviceCommand"/> that has the specified command type.
        /// </summary>
        /// <param name="type">The <see cref="DeviceCommandType"/>.</param>
        /// <returns>A <see cref="DeviceCommand"/>.</returns>
        public DeviceCommand Get(DeviceCommandType type) => _commands.GetValueOrDefault(type);
    }
}
