/*
 * Flash record for one SLC loop: a device header, then a point table of
 * PanelFlash.SlcLoop.MaximumPointsPerLoop entries. Serialize and Deserialize handle the header
 * first and then that fixed number of points, and Init allocates the full table.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class SlcLoop : IFlashDeviceRecord
{
    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        // Reads through the device header, so a header must exist before Header is used;
        // Deserialize always creates one.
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
        Structure.SerializeArray(
            stream,
            _points,
            PanelFlash.SlcLoop.MaximumPointsPerLoop);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _points =
            Structure.DeserializeArray<PointData>(
                stream,
                PanelFlash.SlcLoop.MaximumPointsPerLoop);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Allocated after InitFields with the per-loop count, which is the same count the stream
        // uses.
        Points =
            Structure.NewArray<PointData>(PanelFlash.SlcLoop.MaximumPointsPerLoop);
    }
}
