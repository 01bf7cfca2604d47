/*
 * Flash record for a Psn1000 power supply: a device header, then a point table fixed at
 * PanelFlash.Psn1000PowerSupply.MaximumPsn1000PowerSupplyPoints entries. Both directions process
 * the header before the points and use that count, and Init allocates the whole table.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class Psn1000PowerSupply : IFlashDeviceRecord
{
    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        // Delegates to _deviceHeader, so DeviceHeader must be set or read before Header is
        // touched.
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
            PanelFlash.Psn1000PowerSupply.MaximumPsn1000PowerSupplyPoints);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _points =
            Structure.DeserializeArray<PointData>(
                stream,
                PanelFlash.Psn1000PowerSupply.MaximumPsn1000PowerSupplyPoints);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Same count as Serialize and Deserialize, so a blank record lines up with a read one.
        Points =
            Structure.NewArray<PointData>(
                PanelFlash.Psn1000PowerSupply.MaximumPsn1000PowerSupplyPoints);
    }
}
