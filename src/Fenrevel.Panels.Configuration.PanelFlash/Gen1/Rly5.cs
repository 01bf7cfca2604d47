/*
 * Same shape as the Led16 record: a device header, then a fixed count of point entries, with
 * Header forwarding to the header inside DeviceHeader.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1
{
    internal sealed class Rly5 : IFlashDeviceRecord
    {
        private PDeviceFlashHeader _deviceHeader;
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

        private PointData[] _points;
        public PointData[] Points
        {
            get => _points;
            set => _points = value;
        }

        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            Structure.SerializeArray<PointData>(stream, _points, PanelFlash.Rly5.MaxPointCount);
        }

        public void Deserialize(Stream stream)
        {
            // A fresh device header is built before reading, so one a caller obtained earlier is
            // left unchanged.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, PanelFlash.Rly5.MaxPointCount);
        }

        public void Init()
        {
            Structure.InitFields(this);

            // Points is replaced after InitFields with an array sized by
            // PanelFlash.Rly5.MaxPointCount.
            Points = Structure.NewArray<PointData>(PanelFlash.Rly5.MaxPointCount);
        }
    }
}
