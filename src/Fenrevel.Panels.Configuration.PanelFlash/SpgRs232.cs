using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents SPG RS232 structure in flash.
	/// </summary>
	public sealed class SpgRs232 : IFlashSerializable {
		/// <summary>
		/// SPG RS232 Port Flags. 4 bytes allocated by this field.
		/// </summary>
		private SpgRs232Flags _flags;

		/// <summary>
		/// Offline time in minutes. 2 bytes allocated by this field.
		/// If 0xFF or 0xFFFF, this field is disabled(ignored).
		/// </summary>
		private ushort _offlineTime;

		/// <summary>
		/// SPG RS232 Port Baud Rate. 1 byte allocated by this field.
		/// </summary>
		private SpgRs232BaudRate _baudRate;

		/// <summary>
		/// SPG RS232 Port Data Bits. 1 byte allocated by this field.
		/// </summary>
		private SpgRs232DataBits _dataBits;

		/// <summary>
		/// SPG RS232 Port Flow Control. 1 byte allocated by this field.
		/// </summary>
		private SpgRs232FlowControl _flowControl;

		/// <summary>
		/// SPG RS232 Port Stop Bits. 1 bytes allocated by this field.
		/// </summary>
		private SpgRs232StopBits _stopBits;

		/// <summary>
		/// SPG RS232 Port Parity. 1 byte allocated by this field.
		/// </summary>
		private SpgRs232Parity _parity;

		/// <summary>
		/// Serial port function. 4 bytes allocated by this field.
		/// </summary>
		private SpgRs232Function _function;

		public SpgRs232Flags Flags {
			get => _flags;
			set => _flags = value;
		}

		public ushort OfflineTime {
			get => _offlineTime;
			set => _offlineTime = value;
		}

		public SpgRs232BaudRate BaudRate {
			get => _baudRate;
			set => _baudRate = value;
		}

		public SpgRs232DataBits DataBits {
			get => _dataBits;
			set => _dataBits = value;
		}

		public SpgRs232FlowControl FlowControl {
			get => _flowControl;
			set => _flowControl = value;
		}

		public SpgRs232StopBits StopBits {
			get => _stopBits;
			set => _stopBits = value;
		}

		public SpgRs232Parity Parity {
			get => _parity;
			set => _parity = value;
		}

		public SpgRs232Function Function {
			get => _function;
			set => _function = value;
		}

		#region IFlashSerializable Members

		/// <summary>
		/// The layout is 4-byte flags, 2-byte offline time, five 1-byte settings and a 4-byte
		/// function, 4+2+5+4 = 15 bytes.
		/// </summary>
		public void Serialize(Stream stream) {
			Structure.SerializeInt(stream, _flags, typeof(uint));
			Structure.SerializeInt(stream, _offlineTime, typeof(ushort));
			// The baud rate, data bits, flow control, stop bits and parity take one byte each, in
			// this order. Swapping any two would mix up the settings on read.
			Structure.SerializeInt(stream, _baudRate, typeof(byte));
			Structure.SerializeInt(stream, _dataBits, typeof(byte));
			Structure.SerializeInt(stream, _flowControl, typeof(byte));
			Structure.SerializeInt(stream, _stopBits, typeof(byte));
			Structure.SerializeInt(stream, _parity, typeof(byte));
			Structure.SerializeInt(stream, _function, typeof(uint));
		}

		/// <summary>
		/// Reads the fields back in the same order and widths used by Serialize.
		/// </summary>
		public void Deserialize(Stream stream) {
			_flags = Structure.DeserializeInt<SpgRs232Flags>(stream, typeof(uint));
			_offlineTime = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_baudRate = Structure.DeserializeInt<SpgRs232BaudRate>(stream, typeof(byte));
			_dataBits = Structure.DeserializeInt<SpgRs232DataBits>(stream, typeof(byte));
			_flowControl = Structure.DeserializeInt<SpgRs232FlowControl>(stream, typeof(byte));
			_stopBits = Structure.DeserializeInt<SpgRs232StopBits>(stream, typeof(byte));
			_parity = Structure.DeserializeInt<SpgRs232Parity>(stream, typeof(byte));
			_function = Structure.DeserializeInt<SpgRs232Function>(stream, typeof(uint));
		}

		/// <summary>
		/// This Init sets only what InitFields covers.
		/// </summary>
		public void Init() {
			Structure.InitFields(this);
		}

		#endregion
	}
}
