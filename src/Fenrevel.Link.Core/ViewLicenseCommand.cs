/*
 * Opens a new modal license window for the stored license server on each execution. Execute blocks
 * until that window is closed.
 */
using System.Windows;
using Fenrevel.RennoVex.Wpf.Licensing.ViewModels;
using Fenrevel.RennoVex.Wpf.Licensing.Views;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf;

namespace Fenrevel.Link.Core
{
	public sealed class ViewLicenseCommand : CommandBase
	{
		private readonly ILicenseServer _server;

		public ViewLicenseCommand(ILicenseServer server)
		{
			_server = server;
		}

		protected override void Execute()
		{
			var window = new LicenseWindow(new LicenseViewModel(_server));
			window.ShowDialog();
		}
	}
}
