/*
 * Holds one reporting destination as two text fields, an account id bounded by ReportAccountLength
 * and a phone number bounded by PhoneNumberLength, followed by a flags byte. Serialize and
 * Deserialize use the same order and widths. Changing either length shifts the flags byte and
 * every field after this target in an enclosing record.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class DialerTarget : IFlashSerializable
	{
		// originally 10 byte array (ASCII) + '\0'
		public static readonly int ReportAccountLength = 11;
		// originally 20 byte array (ASCII) + '\0'
		public static readonly int PhoneNumberLength = 21;

		private string _primaryReportAccountId;
		private string _phoneNumber;
		private DialerTargetFlags _flags; // byte

		// 11 bytes (10 + \0)
		public string PrimaryReportAccountId
		{
			get => _primaryReportAccountId;
			set => _primaryReportAccountId = value;
		}

		// 21 bytes (20 + \0)
		public string PhoneNumber
		{
			get => _phoneNumber;
			set => _phoneNumber = value;
		}

		public DialerTargetFlags Flags
		{
			get => _flags;
			set => _flags = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeString(stream, _primaryReportAccountId, ReportAccountLength);
			Structure.SerializeString(stream, _phoneNumber, PhoneNumberLength);
			Structure.SerializeInt(stream, _flags, typeof(byte));
		}

		public void Deserialize(Stream stream)
		{
			_primaryReportAccountId = Structure.DeserializeString(stream, ReportAccountLength);
			_phoneNumber = Structure.DeserializeString(stream, PhoneNumberLength);
			_flags = Structure.DeserializeInt<DialerTargetFlags>(stream, typeof(byte));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
