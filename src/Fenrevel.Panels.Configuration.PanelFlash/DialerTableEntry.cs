/*
 * Describes one dialer table row: flag and event-mask bytes, a primary and a secondary
 * DialerTarget, and a 64-bit panel mask. Serialize and Deserialize follow the same field order,
 * and each target writes or reads its own fields in the middle of the row.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class DialerTableEntry : IFlashSerializable
	{
		private DialerTableEntryFlags _flags; // byte
		private DialerTableEventMask _eventMask; // byte

		private DialerTarget _primaryTarget;
		private DialerTarget _secondaryTarget;
		/// <summary>
		/// Written and read as a full ulong, so 64 bit positions are available.
		/// </summary>
		private ulong _panelMask;

		public DialerTableEntryFlags Flags
		{
			get => _flags;
			set => _flags = value;
		}

		public DialerTableEventMask EventMask
		{
			get => _eventMask;
			set => _eventMask = value;
		}

		public DialerTarget PrimaryTarget
		{
			get => _primaryTarget;
			set => _primaryTarget = value;
		}

		public DialerTarget SecondaryTarget
		{
			get => _secondaryTarget;
			set => _secondaryTarget = value;
		}

		public ulong PanelMask
		{
			get => _panelMask;
			set => _panelMask = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeInt(stream, _flags, typeof(byte));
			Structure.SerializeInt(stream, _eventMask, typeof(byte));
			_primaryTarget.Serialize(stream);
			_secondaryTarget.Serialize(stream);
			Structure.SerializeInt(stream, _panelMask, typeof(ulong));
		}

		public void Deserialize(Stream stream)
		{
			_flags = Structure.DeserializeInt<DialerTableEntryFlags>(stream, typeof(byte));
			_eventMask = Structure.DeserializeInt<DialerTableEventMask>(stream, typeof(byte));
			// Fresh targets are created before reading, so the entry does not reuse objects that
			// were assigned through the setters.
			_primaryTarget = new DialerTarget();
			_primaryTarget.Deserialize(stream);
			_secondaryTarget = new DialerTarget();
			_secondaryTarget.Deserialize(stream);
			_panelMask = Structure.DeserializeInt<ulong>(stream, typeof(ulong));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
