/*
 * A device flash record laid out as a device header followed by a fixed count of point entries,
 * read and written in that order; Header reads and writes the flash header held inside
 * DeviceHeader.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1
{
    internal sealed class Led16 : IFlashDeviceRecord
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
            // PanelFlash.Led16 names the outer type holding the point count, since bare Led16 here
            // resolves to this class.
            Structure.SerializeArray<PointData>(stream, _points, PanelFlash.Led16.MaxPointCount);
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, PanelFlash.Led16.MaxPointCount);
        }

        public void Init()
        {
            Structure.InitFields(this);

            Points = Structure.NewArray<PointData>(PanelFlash.Led16.MaxPointCount);
        }
    }
}
