/*
 * Represents a distributed amplifier device record: a device header followed by a fixed array of
 * MaximumAmpPoints PointData entries. Serialize and Deserialize handle the header first and the
 * points second, and Init allocates the point array at that fixed size.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class DistributedAmp : IFlashDeviceWithPointsRecord
	{
		public static readonly int MaximumAmpPoints = 8;

		private PDeviceFlashHeader _deviceHeader;
		private PointData[] _points;

		public FlashHeader Header
		{
			// Forwards to the device header's Header.
			get => _deviceHeader.Header;
			set => _deviceHeader.Header = value;
		}

		public PDeviceFlashHeader DeviceHeader
		{
			get => _deviceHeader;
			set => _deviceHeader = value;
		}

		public PointData[] Points
		{
			get => _points;
			set => _points = value;
		}

		public void Serialize(Stream stream)
		{
			_deviceHeader.Serialize(stream);
			Structure.SerializeArray(stream, _points, MaximumAmpPoints);
		}

		public void Deserialize(Stream stream)
		{
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_points = Structure.DeserializeArray<PointData>(stream, MaximumAmpPoints);
		}

		public void Init()
		{
			this.InitFields();
			Points = Structure.NewArray<PointData>(MaximumAmpPoints);
		}
	}
}
