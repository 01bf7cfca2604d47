using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents SPG-1000 flash record.
	/// </summary>
	public sealed class Spg1000 : IFlashDeviceRecord {
		/// <summary>
		/// Size of reserved data section in flash.
		/// </summary>
		public static readonly int ReservedSize = 8;

		/// <summary>
		/// The device header comes first in the stream, and Header reads and writes through it.
		/// </summary>
		private PDeviceFlashHeader _deviceHeader;

		/// <summary>
		/// SPG Parallel port structure.
		/// </summary>
		private SpgParallel _parallelPort;

		/// <summary>
		/// SPG RS232 port structure.
		/// </summary>
		private SpgRs232 _rs232Port;

		/// <summary>
		/// Reserved data section. Array contains 8 elements.
		/// </summary>
		private ushort[] _reservedBytes;

		#region IFlashDeviceRecord Members

		public FlashHeader Header {
			get => _deviceHeader.Header;
			set => _deviceHeader.Header = value;
		}

		public PDeviceFlashHeader DeviceHeader {
			get => _deviceHeader;
			set => _deviceHeader = value;
		}

		public SpgParallel ParallelPort {
			get => _parallelPort;
			set => _parallelPort = value;
		}

		public SpgRs232 Rs232Port {
			get => _rs232Port;
			set => _rs232Port = value;
		}

		public ushort[] ReservedBytes {
			get => _reservedBytes;
			set => _reservedBytes = value;
		}

		/// <summary>
		/// The order is device header, parallel port, RS232 port, then 8 reserved ushort words (16
		/// bytes); Deserialize follows the same order.
		/// </summary>
		public void Serialize(Stream stream) {
			_deviceHeader.Serialize(stream);
			_parallelPort.Serialize(stream);
			_rs232Port.Serialize(stream);
			Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
		}

		public void Deserialize(Stream stream) {
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			// The port objects are created before each reads its own part of the stream, in the
			// order they were written.
			_parallelPort = new SpgParallel();
			_parallelPort.Deserialize(stream);
			_rs232Port = new SpgRs232();
			_rs232Port.Deserialize(stream);
			_reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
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
