/*
 * Holds one SLC loop record: a device header followed by MaximumPointsPerLoop (127) point entries,
 * written by Serialize and read back by Deserialize in that order.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents SLC Loop flash record.
	/// </summary>
	public sealed class SlcLoop : IFlashDeviceWithPointsRecord {
		public static readonly int MaximumPointsPerLoop = 127;

		private PDeviceFlashHeader _deviceHeader;

		private PointData[] _points;

		#region IFlashDeviceWithPointsRecord Members

		/// <summary>
		/// Header reads and writes the header inside DeviceHeader, so the two always refer to the
		/// same value.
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
			Structure.SerializeArray(stream, _points, MaximumPointsPerLoop);
		}

		public void Deserialize(Stream stream) {
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_points = Structure.DeserializeArray<PointData>(stream, MaximumPointsPerLoop);
		}

		public void Init() {
			Structure.InitFields(this);
			// The 127-entry points array is set after InitFields, so it is what Init leaves in
			// place.
			Points = Structure.NewArray<PointData>(MaximumPointsPerLoop);
		}

		#endregion
	}
}
