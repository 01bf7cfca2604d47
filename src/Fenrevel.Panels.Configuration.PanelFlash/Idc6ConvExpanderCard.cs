/*
 * Reads and writes a device record of a PDeviceFlashHeader followed by exactly six PointData
 * entries. Header forwards to the FlashHeader inside DeviceHeader, so DeviceHeader must exist
 * first. Init allocates all six points so Serialize has a full array, and Deserialize replaces
 * both the header and the array.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class Idc6ConvExpanderCard : IFlashDeviceWithPointsRecord
{
    public static readonly int MaximumIdc6ConvExpanderCardPoints = 6;

    private PDeviceFlashHeader _deviceHeader;
    private PointData[] _points;

    public FlashHeader Header
    {
        get { return _deviceHeader.Header; }
        set { _deviceHeader.Header = value; }
    }

    public PDeviceFlashHeader DeviceHeader
    {
        get { return _deviceHeader; }
        set { _deviceHeader = value; }
    }

    public PointData[] Points
    {
        get { return _points; }
        set { _points = value; }
    }

    public void Serialize(Stream stream)
    {
        _deviceHeader.Serialize(stream);
        Structure.SerializeArray(stream, _points, MaximumIdc6ConvExpanderCardPoints);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);

        _points = Structure.DeserializeArray<PointData>(stream, MaximumIdc6ConvExpanderCardPoints);
    }

    public void Init()
    {
        Structure.InitFields(this);
        Points = Structure.NewArray<PointData>(MaximumIdc6ConvExpanderCardPoints);
    }
}
