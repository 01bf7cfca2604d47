/*
 * Flash record for a Drv50 device: a device header, then a point table whose length is fixed by
 * PanelFlash.Drv50.MaxPointCount. Both directions handle the header first and then exactly that
 * many points, and Init allocates the full-size table.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class Drv50 : IFlashDeviceRecord
{
    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        // This reads through the device header, so DeviceHeader must be non-null before Header is
        // used.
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
        // The shared constant, not the array's length, sets how many points are written.
        Structure.SerializeArray(
            stream,
            _points,
            PanelFlash.Drv50.MaxPointCount);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _points =
            Structure.DeserializeArray<PointData>(
                stream,
                PanelFlash.Drv50.MaxPointCount);
    }

    public void Init()
    {
        Structure.InitFields(this);
        Points =
            Structure.NewArray<PointData>(PanelFlash.Drv50.MaxPointCount);
    }
}
