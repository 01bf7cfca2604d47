/*
 * Represents one device record made of a PDeviceFlashHeader followed by a two-byte flags value.
 * Serialize and Deserialize walk the same two fields in the same order, so the stream layout is
 * the header first and the flags second.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class ClassACard : IFlashDeviceRecord
	{
		private PDeviceFlashHeader _deviceHeader;
		private ClassACardTargetDevice _flags; // 2 bytes

		public FlashHeader Header
		{
			// Header is not stored separately; it forwards to the Header inside the device header.
			get => _deviceHeader.Header;
			set => _deviceHeader.Header = value;
		}

		public PDeviceFlashHeader DeviceHeader
		{
			get => _deviceHeader;
			set => _deviceHeader = value;
		}

		public ClassACardTargetDevice Flags
		{
			get => _flags;
			set => _flags = value;
		}

		public void Serialize(Stream stream)
		{
			_deviceHeader.Serialize(stream);
			Structure.SerializeInt(stream, _flags, typeof(ushort));
		}

		public void Deserialize(Stream stream)
		{
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_flags = Structure.DeserializeInt<ClassACardTargetDevice>(stream, typeof(ushort));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
