using System.Collections.Generic;
using System.Windows.Input;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// A facility to manage application commands.
    /// </summary>
    public sealed class AppCommands
    {
        private readonly Dictionary<AppCommandId, ICommand> _commands
            = new Dictionary<AppCommandId, ICommand>();

        /// <summary>
        /// Registers the specified application command.
        /// </summary>
        /// <param name="id">The <see cref="AppCommandId"/>.</param>
        /// <param name="command">The <see cref="ICommand"/> to register.</param>
        public void Register(AppCommandId id, ICommand command) => _commands.TryAdd(id, command);

        /// <summary>
        /// Gets the <see cref="ICommand"/> that has the specified command identifier.
        /// </summary>
        /// <param name="id">The <see cref="AppCommandId"/>.</param>
        /// <returns>A <see cref="ICommand"/>.</returns>
        public ICommand Get(AppCommandId id) => _commands.GetValueOrDefault(id);
    }
}
