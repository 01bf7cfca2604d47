using Fenrevel.Core.App;
using Fenrevel.Licensing;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.Link.Core
{
	/// <summary>
	/// Requests a licence at start-up and ends the app if registration fails.
	/// </summary>
	public sealed class LicensingComponent : IAppComponent
	{
		private readonly IAppController _app;

		public LicensingComponent(IAppController app)
		{
			_app = app;
		}

		public LicenseServer Server { get; private set; }

		public bool IsNewlyRegistered { get; private set; }

		void IAppComponent.Initialize()
		{
			Server = new LicenseServer(_app.Product);
			SoftwareLicense license = Server.RequestLicense();

			// Handing the server to the app means it is disposed along with the app.
			_app.OnDispose(Server);

			var register = new Registration(Server);
			// When no licence is found, one registration attempt is made before giving up.
			if (!license.HasLicense)
			{
				// we should have licenses when this app starts. This could happen if user installs or updates
				// right before this app loads. It is very rare.
				if (!register.Register())
				{
					Prompt.Show(Localization.Resources.This_software_does_not_have_a_valid_license_Please_contact_your_dealer,
								_app.ProductProperties.Name);
					// Stops start-up after the user has been told why.
					throw new AppProcessExitException();
				}

				// Lets later components know registration happened during this start.
				IsNewlyRegistered = true;
			}

			_app.Commands.Register(AppCommandId.ViewLicense, new ViewLicenseCommand(Server));
			_app.Commands.Register(AppCommandId.Register, new RegisterCommand(register));
		}
	}
}
