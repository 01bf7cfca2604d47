/*
 * Represents the dialer device record: a device header, a table of DialerTableMaximumSize dialer
 * entries, then PhoneLineMaximum phone-line configurations. Serialize writes these three parts in
 * that order, and Deserialize reads them back the same way after creating a fresh device header.
 * Init allocates both arrays at their fixed sizes.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class Dialer : IFlashDeviceRecord
	{
		public static readonly int DialerTableMaximumSize = 20;
		public static readonly int PhoneLineMaximum = 2;
		private PDeviceFlashHeader _deviceHeader;
		private DialerTableEntry[] _dialerTables;
		private PhoneLineConfiguration[] _lineConfigurations;

		/// <summary>
		/// Forwards to the Header held inside the device header rather than keeping a copy of its
		/// own.
		/// </summary>
		public FlashHeader Header
		{
			get => _deviceHeader.Header;
			set => _deviceHeader.Header = value;
		}

		public PDeviceFlashHeader DeviceHeader
		{
			get => _deviceHeader;
			set => _deviceHeader = value;
		}

		public DialerTableEntry[] DialerTables
		{
			get => _dialerTables;
			set => _dialerTables = value;
		}

		public PhoneLineConfiguration[] LineConfigurations
		{
			get => _lineConfigurations;
			set => _lineConfigurations = value;
		}

		public void Serialize(Stream stream)
		{
			_deviceHeader.Serialize(stream);
			Structure.SerializeArray(stream, _dialerTables, DialerTableMaximumSize);
			Structure.SerializeArray(stream, _lineConfigurations, PhoneLineMaximum);
		}

		public void Deserialize(Stream stream)
		{
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_dialerTables = Structure.DeserializeArray<DialerTableEntry>(stream, DialerTableMaximumSize);
			_lineConfigurations = Structure.DeserializeArray<PhoneLineConfiguration>(stream, PhoneLineMaximum);
		}

		public void Init()
		{
			this.InitFields();
			DialerTables = Structure.NewArray<DialerTableEntry>(DialerTableMaximumSize);
			LineConfigurations = Structure.NewArray<PhoneLineConfiguration>(PhoneLineMaximum);
		}
	}
}
