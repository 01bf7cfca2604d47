/*
 * Represents a device record made of a device header and a fixed block of MaxPointCount PointData
 * entries. Both directions handle the header before the 54 points. Init sizes the point array to
 * 54, which is the slot count that Serialize writes.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class Drv50 : IFlashDeviceWithPointsRecord
	{
		public static readonly int MaxPointCount = 54;
		private PDeviceFlashHeader _deviceHeader;
		private PointData[] _points;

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

		public PointData[] Points
		{
			get => _points;
			set => _points = value;
		}

		public void Serialize(Stream stream)
		{
			_deviceHeader.Serialize(stream);
			Structure.SerializeArray(stream, _points, MaxPointCount);
		}

		public void Deserialize(Stream stream)
		{
			_deviceHeader = new PDeviceFlashHeader();
			_deviceHeader.Deserialize(stream);
			_points = Structure.DeserializeArray<PointData>(stream, MaxPointCount);
		}

		public void Init()
		{
			this.InitFields();
			Points = Structure.NewArray<PointData>(MaxPointCount);
		}
	}
}
