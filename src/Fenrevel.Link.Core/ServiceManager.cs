/*
 * Starts and stops a Windows service by relaunching the application elevated, and reads the
 * service state directly through ServiceController.
 */
using System.ServiceProcess;

namespace Fenrevel.Link.Core
{
    public sealed class ServiceManager : IServiceManager
    {
        private readonly string _serviceName;
        private readonly ElevatedApplicationLauncher _launcher;

        public ServiceManager(string serviceName, ElevatedApplicationLauncher launcher)
        {
            _serviceName = serviceName;
            _launcher = launcher;
        }

        public bool Start()
        {
            return _launcher.OpenElevated(true);
        }

        public bool Stop()
        {
            return _launcher.OpenElevated(false);
        }

        /// <summary>
        /// Any exception, such as an unknown service name, reads as not running, so false does not
        /// tell a stopped service from one that could not be queried.
        /// </summary>
        public bool IsRunning()
        {
            try
            {
                using var controller = new ServiceController(_serviceName);
                return controller.Status == ServiceControllerStatus.Running;
            }
            catch
            {
                return false;
            }
        }
    }
}
