/*
 * Holds the table of command buttons: a FlashHeader followed by a fixed array of
 * MaximumCommandButtons CommandButton entries, each with a name, function, panel id, availability
 * byte and zone. CommandButtons.Serialize writes the header and then hands the array to
 * Structure.SerializeArray, which drives each CommandButton.Serialize; Deserialize mirrors that
 * order. Init allocates the full array through Structure.NewArray.
 */
using Newtonsoft.Json;

using Fenrevel.Core.Extensions;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public class CommandButtons : IFlashRecord
	{
		/// <summary>
		/// The same count is used for writing and reading, so changing it changes the record's size
		/// in the stream and shifts anything written after the array.
		/// </summary>
		public static readonly int MaximumCommandButtons = 1000;
		private FlashHeader _header;
		private CommandButton[] _commands;

		public FlashHeader Header
		{
			get => _header;
			set => _header = value;
		}

		public CommandButton[] Commands
		{
			get => _commands;
			set => _commands = value;
		}

		public void Serialize(Stream stream)
		{
			_header.Serialize(stream);
			Structure.SerializeArray(stream, _commands, MaximumCommandButtons);
		}

		public void Deserialize(Stream stream)
		{
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_commands = Structure.DeserializeArray<CommandButton>(stream, MaximumCommandButtons);
		}

		public void Init()
		{
			this.InitFields();
			Commands = Structure.NewArray<CommandButton>(MaximumCommandButtons);
		}
	}

	public class CommandButton : IFlashSerializable
	{
		public static readonly int StandardTextLength = 21;
		private string _name; // byte[21]
		private PadDevicePointFunction _function; // byte
		private byte _panelId; // byte
		/// <summary>
		/// Written and read with the other fields but has no public property, so it keeps whatever
		/// value Deserialize read or Init left.
		/// </summary>
		private byte _available; // byte
		private ushort _zone;

		public string Name
		{
			get => _name;
			set => _name = value;
		}

		public PadDevicePointFunction Function
		{
			get => _function;
			set => _function = value;
		}

		public byte PanelId
		{
			get => _panelId;
			set => _panelId = value;
		}

		public ushort Zone
		{
			get => _zone;
			set => _zone = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeString(stream, _name, StandardTextLength);
			Structure.SerializeInt(stream, _function, typeof(byte));
			Structure.SerializeInt(stream, _panelId, typeof(byte));
			Structure.SerializeInt(stream, _available, typeof(byte));
			Structure.SerializeInt(stream, _zone, typeof(ushort));
		}

		public void Deserialize(Stream stream)
		{
			_name = Structure.DeserializeString(stream, StandardTextLength);
			_function = Structure.DeserializeInt<PadDevicePointFunction>(stream, typeof(byte));
			_panelId = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_available = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_zone = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
