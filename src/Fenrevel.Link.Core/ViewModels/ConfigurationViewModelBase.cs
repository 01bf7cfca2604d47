/*
 * Base view model for configuration screens with a formatted title, a save command and a hide
 * command. Both commands send a save request. Hide is raised only if the save response callback
 * has reported success by the time SaveRequested returns.
 */
using System;
using System.Windows.Input;
using Fenrevel.Core;
using Fenrevel.Wpf;

namespace Fenrevel.Link.Core.ViewModels
{
	public class ConfigurationViewModelBase : BindableBase
	{
		public event EventHandler Hide;

		public string Title { get; }
		public ICommand HideCommand { get; }

		public DelegateCommand<bool> SaveCommand { get; }

		public ServiceViewModel LinkService { get; }

		protected ConfigurationViewModelBase(IAppMessaging messaging, ServiceViewModel service, string appName)
		{
			_messaging = messaging;
			LinkService = service;

			Title = Localization.Resources.Placeholder0_Configuration.FormatCurrentCulture(appName);

			SaveCommand = new DelegateCommand<bool>(Save);
			HideCommand = new DelegateCommand(() =>
			{
				Save(true);
			});

			_messaging.OnSaveResponse(success => { _canClose = success; });
		}

		private void Save(bool hide)
		{
			_messaging.SaveRequested();

			if (hide && _canClose)
			{
				Hide?.Invoke(this, EventArgs.Empty);
			}

			// Reset after every save, so each hide needs a fresh success response.
			_canClose = false;
		}

		private readonly IAppMessaging _messaging;

		private bool _canClose;
	}
}
