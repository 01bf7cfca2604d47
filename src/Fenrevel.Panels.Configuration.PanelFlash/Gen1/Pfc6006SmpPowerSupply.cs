/*
 * Flash record for a Pfc6006Smp power supply: a device header, then a point table of
 * PanelFlash.Pfc6006SmpPowerSupply.MaximumPfc6006SmpPowerSupplyPoints entries. Serialize and
 * Deserialize handle the header first and then that fixed number of points, and Init allocates the
 * full table.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class Pfc6006SmpPowerSupply : IFlashDeviceRecord
{
    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        // Goes through the device header, so DeviceHeader must be non-null before this is used;
        // Deserialize always creates a new one.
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
            PanelFlash.Pfc6006SmpPowerSupply.MaximumPfc6006SmpPowerSupplyPoints);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _points =
            Structure.DeserializeArray<PointData>(
                stream,
                PanelFlash.Pfc6006SmpPowerSupply.MaximumPfc6006SmpPowerSupplyPoints);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Allocated after InitFields with the same count used for the stream, so a blank record
        // matches the layout.
        Points =
            Structure.NewArray<PointData>(
                PanelFlash.Pfc6006SmpPowerSupply.MaximumPfc6006SmpPowerSupplyPoints);
    }
}
