/*
 * Flash record for a power supply: a device header, then a point table sized by
 * PanelFlash.PowerSupply.MaximumPfc6075PowerSupplyPoints. Serialize and Deserialize handle the
 * header first and then exactly that many points, and Init allocates the full table.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class PowerSupply : IFlashDeviceRecord
{
    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        // Reads through the device header, which must be non-null; Deserialize always supplies a
        // new one.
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
            PanelFlash.PowerSupply.MaximumPfc6075PowerSupplyPoints);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _points =
            Structure.DeserializeArray<PointData>(
                stream,
                PanelFlash.PowerSupply.MaximumPfc6075PowerSupplyPoints);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Allocated after InitFields with the same count as the stream, so a blank record matches
        // the layout.
        Points =
            Structure.NewArray<PointData>(
                PanelFlash.PowerSupply.MaximumPfc6075PowerSupplyPoints);
    }
}
