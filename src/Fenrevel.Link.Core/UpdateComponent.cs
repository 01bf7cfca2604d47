/*
 * Creates the update client from the licensed product's package names and registers the
 * check-for-update command with the app's exit action. LicensingComponent must be initialized
 * first, because its Server is null until then.
 */
using Fenrevel.AutoUpdate;
using Fenrevel.Core.App;
using Fenrevel.Licensing;

namespace Fenrevel.Link.Core
{
	public sealed class UpdateComponent : IAppComponent
	{
		private readonly IAppController _app;
		private readonly LicensingComponent _license;

		public UpdateComponent(IAppController app, LicensingComponent license)
		{
			_app = app;
			_license = license;
		}

		public AutoUpdateClient UpdateClient { get; private set; }

		void IAppComponent.Initialize()
		{
			UpdateClient = new AutoUpdateClient(PackageNames.FromLicensedProducts(_license.Server.LicensedProduct));
			_app.Commands.Register(AppCommandId.CheckForUpdate, new CheckForUpdateCommand(UpdateClient, _license.Server,
																						  _app.Exit));
		}
	}
}
