/*
 * Shows the state of a named service in the UI and lets the user start or stop it. A
 * ServiceManager wraps the service, and the Start and Stop commands call it. A poll every 250 ms
 * runs UpdateStatus, which combines the manager's running check with the IPC status monitor. It
 * sets IsRunning and Status through SetProperty and raises a change for StatusText. Dispose stops
 * the poll.
 */
using Fenrevel.Wpf;
using System;
using System.Windows.Input;

namespace Fenrevel.Link.Core.ViewModels
{
    /// <summary>
    /// Stopped covers any case where the manager reports the service is not running; Unresponsive
    /// applies only while it runs.
    /// </summary>
    public enum LinkServicesStatus
    {
        Running,
        Unresponsive,
        Stopped
    }

    public sealed class ServiceViewModel : BindableBase, IDisposable
    {
        #region Fields

        private readonly Fenrevel.Core.App.Poll _poll;
        private readonly IServiceManager _serviceManager;
        private readonly IpcClientStatusMonitor _ipcStatusMonitor;

        private LinkServicesStatus _status;
        private bool _isRunning;

        #endregion

        public ServiceViewModel(string serviceName, ElevatedApplicationLauncher launcher, bool startService, IpcClientStatusMonitor ipcStatusMonitor)
        {
            _ipcStatusMonitor = ipcStatusMonitor;
            _serviceManager = new ServiceManager(serviceName, launcher);
            StartCommand = new DelegateCommand(Start);
            StopCommand = new DelegateCommand(Stop);
            // When startService is set, the start is only requested here. Until UpdateStatus first
            // runs, Status holds the enum default, Running.
            if (startService)
            {
                Start();
            }
            // Poll for updates
            _poll = Fenrevel.Core.App.Poll.Create(UpdateStatus, (int)TimeSpan.FromMilliseconds(250).TotalMilliseconds);
        }

        #region Properties

        public ICommand StartCommand { get; }

        public ICommand StopCommand { get; }

        /// <summary>
        /// Computed from Status with no backing field, so UpdateStatus must raise its change by
        /// name.
        /// </summary>
        public string StatusText => Localization.Resources.Current_State_placeholder0.FormatCurrentCulture(GetStatusText());

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }

        public LinkServicesStatus Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            _poll?.Dispose();
        }

        private void Start()
        {
            _serviceManager?.Start();
        }

        private void Stop()
        {
            _serviceManager?.Stop();
        }

        private void UpdateStatus()
        {
            // The running check comes first, so a stopped service reads Stopped whatever the IPC
            // monitor says. Only a running service is tested for unresponsiveness.
            IsRunning = _serviceManager.IsRunning();
            if (!IsRunning)
            {
                Status = LinkServicesStatus.Stopped;
            }
            else if (_ipcStatusMonitor.IsUnresponsive())
            {
                Status = LinkServicesStatus.Unresponsive;
            }
            else
            {
                Status = LinkServicesStatus.Running;
            }
            RaisePropertyChanged(nameof(StatusText));
        }

        /// <summary>
        /// Any value outside the two named cases shows as Stopped.
        /// </summary>
        private string GetStatusText() => Status switch
        {
            LinkServicesStatus.Running => Localization.Resources.Running,
            LinkServicesStatus.Unresponsive => Localization.Resources.Unresponsive,
            _ => Localization.Resources.Stopped
        };

        #endregion
    }
}
