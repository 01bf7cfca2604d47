/*
 * Handles a command line routed from another instance by showing the configuration window once the
 * application is idle, ignoring the arguments.
 */
using System.Windows;

namespace Fenrevel.Link.Core
{
    public sealed class ConfigurationCommandLine : ICommandLineHandler
    {
        private readonly IConfigurationWindow _window;

        public ConfigurationCommandLine(IConfigurationWindow window)
        {
            _window = window;
        }

        public void OnRunning(string[] commandLine)
        {
            Application.Current.OnIdle(() => _window.ForceShow());
        }
    }
}
