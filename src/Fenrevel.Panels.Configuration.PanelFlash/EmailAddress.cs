/*
 * Wraps a single email address string so it can be stored as an array element or a nested field.
 * It is written and read with the same EmailAddressSize width.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class EmailAddress : IFlashSerializable
	{
		// originally 40 byte array (ASCII) + '\0'
		public static readonly int EmailAddressSize = 40;

		private string _userEmailAddress;

		public string UserEmailAddress
		{
			get => _userEmailAddress;
			set => _userEmailAddress = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeString(stream, _userEmailAddress, EmailAddressSize);
		}

		public void Deserialize(Stream stream)
		{
			_userEmailAddress = Structure.DeserializeString(stream, EmailAddressSize);
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
