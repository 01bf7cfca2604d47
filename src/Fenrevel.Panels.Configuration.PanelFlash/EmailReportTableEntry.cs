/*
 * Pairs a one-byte event mask with an EmailAddress, writing the mask first and then delegating to
 * the address. Deserialize creates a fresh EmailAddress before reading, while Serialize needs an
 * address to have been assigned already.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class EmailReportTableEntry : IFlashSerializable
	{
		private EmailReportEventMask _emailReportEventMask;
		private EmailAddress _emailAddress;

		public EmailReportEventMask EmailReportEventMask
		{
			get => _emailReportEventMask;
			set => _emailReportEventMask = value;
		}

		public EmailAddress EmailAddress
		{
			get => _emailAddress;
			set => _emailAddress = value;
		}

		public void Serialize(Stream stream)
		{
			// The enum is narrowed to a single byte in the stream.
			Structure.SerializeInt(stream, _emailReportEventMask, typeof(byte));
			_emailAddress.Serialize(stream);
		}

		public void Deserialize(Stream stream)
		{
			_emailReportEventMask = Structure.DeserializeInt<EmailReportEventMask>(stream, typeof(byte));
			_emailAddress = new EmailAddress();
			_emailAddress.Deserialize(stream);
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
