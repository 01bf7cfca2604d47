/*
 * Reads and writes a device record of a PDeviceFlashHeader followed by a fixed array of 96
 * PointData entries. Header is a view onto DeviceHeader's own FlashHeader. Init allocates all 96
 * points through Structure.NewArray, so Serialize has a full-length array to write.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class Fft1000 : IFlashDeviceWithPointsRecord
{
    public static readonly int MaximumPhonePoints = 96;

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
        // Passes MaximumPhonePoints as the count, the same count Deserialize reads back.
        Structure.SerializeArray(stream, _points, MaximumPhonePoints);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);

        _points = Structure.DeserializeArray<PointData>(stream, MaximumPhonePoints);
    }

    public void Init()
    {
        Structure.InitFields(this);
        Points = Structure.NewArray<PointData>(MaximumPhonePoints);
    }
}
