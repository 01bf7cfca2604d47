/*
 * Runs the given executable as administrator, passing arguments that name the application and say
 * whether to start or stop.
 */
using Fenrevel.Core.Files;

namespace Fenrevel.Link.Core
{
    public sealed class ElevatedApplicationLauncher
    {
        private readonly string _applicationName;
        private readonly IExecutableFile _application;

        public ElevatedApplicationLauncher(IExecutableFile application, string applicationName)
        {
            _application = application;
            _applicationName = applicationName;
        }

        public bool OpenElevated(bool isServiceStart)
        {
            // With applicationName X and isServiceStart true, the arguments are "-X -start".
            return _application.RunAsAdmin($"-{_applicationName} {(isServiceStart ? "-start" : "-stop")}");
        }
    }
}
