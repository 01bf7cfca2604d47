/*
 * Holds one RLY5 device record: a device header followed by a fixed run of MaxPointCount (5) point
 * entries. Deserialize reads them back in the same order Serialize writes them, so the two methods
 * must change together.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents RLY5 flash record.
	/// </summary>
	public sealed class Rly5 : IFlashDeviceWithPointsRecord {
		public static readonly int MaxPointCount = 5;

		private PDeviceFlashHeader _deviceHeader;

		private PointData[] _points;

		#region IFlashDeviceWithPointsRecord Members

		/// <summary>
		/// Header has no storage of its own; it reads and writes the header inside DeviceHeader, so
		/// replacing DeviceHeader also replaces Header.
		/// </summary>
		public FlashHeader Header {
			get => _deviceHeader.Header;
			set => _deviceHeader.Header = value;
		}

		public PDeviceFlashHeader DeviceHeader {
			get => _deviceHeader;
			set => _deviceHeader = value;
		}
		public PointData[] Points {
			get => _points;
			set => _points = value;
		}

		public void Serialize(Stream stream) {
			_deviceHeader.Serialize(stream);
			Structure.SerializeArray(stream, _points, MaxPointCount);
		}

		public void Deserialize(Stream stream) {
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_points = Structure.DeserializeArray<PointData>(stream, MaxPointCount);
		}

		public void Init() {
			Structure.InitFields(this);
			// Points is assigned after InitFields, so this five-entry array is the one that
			// remains.
			Points = Structure.NewArray<PointData>(MaxPointCount);
		}

		#endregion
	}
}
