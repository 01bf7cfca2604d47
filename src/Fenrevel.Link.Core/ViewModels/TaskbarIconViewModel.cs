using Fenrevel.Wpf;
using System;
using System.Windows;
using System.Windows.Input;

namespace Fenrevel.Link.Core.ViewModels
{
    /// <summary>
    /// TaskbarIcon view model
    /// </summary>
    public sealed class TaskbarIconViewModel : BindableBase
    {
        #region Fields

        private bool _hasError;

        #endregion

        public TaskbarIconViewModel(IAppMessaging messaging, System.Action configureLink, string title, string iconPath, string errorIconPath)
        {
            Title = title;
            IconPath = iconPath;
            ErrorIconPath = errorIconPath;
            // Closing from the tray shuts down the whole application, not just one window.
            CloseCommand = new DelegateCommand(Application.Current.Shutdown);
            ConfigureLinkCommand = new DelegateCommand(configureLink);

            // The tray icon's error state follows every device error update sent through app
            // messaging.
            messaging.OnDeviceErrorUpdated(err =>
            {
                HasError = err;
            });
        }

        #region Properties

        /// <summary>
        /// Gets the icon title.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets the icon image source.
        /// </summary>
        public string IconPath { get; }

        /// <summary>
        /// Gets the icon image source used while HasError is true.
        /// </summary>
        public string ErrorIconPath { get; }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Gets the configure link command.
        /// </summary>
        public ICommand ConfigureLinkCommand { get; }

        /// <summary>
        /// Gets or sets whether a device reports an error; bound to switch the tray icon.
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
            set { SetProperty(ref _hasError, value); }
        }

        #endregion
    }
}
