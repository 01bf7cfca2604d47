/*
 * Starts a manual update check. Each execution builds a new ManualUpdate from the stored update
 * client, license server and exit action, then starts its asynchronous check without waiting for
 * it.
 */
using System;
using Fenrevel.AutoUpdate;
using Fenrevel.RennoVex.Wpf.ProductUpdates;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf;

namespace Fenrevel.Link.Core
{
	public sealed class CheckForUpdateCommand : CommandBase
	{
		private readonly AutoUpdateClient _client;
		private readonly LicenseServer _server;
		private readonly Action _exit;

		public CheckForUpdateCommand(AutoUpdateClient client, LicenseServer server, Action exit)
		{
			_client = client;
			_server = server;
			_exit = exit;
		}

		protected override void Execute()
		{
			new ManualUpdate(_client, _server, _exit).CheckForUpdateAsync();
		}
	}
}
