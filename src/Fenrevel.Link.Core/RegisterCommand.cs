/*
 * Runs the stored registration each time the command executes; the value Register returns is not
 * used here.
 */
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf;

namespace Fenrevel.Link.Core
{
	public sealed class RegisterCommand : CommandBase
	{
		private readonly Registration _registration;

		public RegisterCommand(Registration registration)
		{
			_registration = registration;
		}

		protected override void Execute()
		{
			_registration.Register();
		}
	}
}
