/*
 * Reads and writes a device record made of a PDeviceFlashHeader, an EthernetOptions block and ten
 * reserved uints, in that order. Header reads and writes the FlashHeader inside DeviceHeader
 * rather than a field of its own, so DeviceHeader must be set before Header is used.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class Fcb1000 : IFlashDeviceRecord
{
    public static readonly int ReservedSize = 10;

    private PDeviceFlashHeader _deviceHeader;
    private EthernetOptions _options;
    private uint[] _reserved;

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

    public EthernetOptions Options 
    { 
        get => _options; 
        set => _options = value; 
    }

    public uint[] Reserved 
    { 
        get => _reserved; 
        set => _reserved = value; 
    }

    public void Serialize(Stream stream)
    {
        _deviceHeader.Serialize(stream);
        _options.Serialize(stream);

        Structure.SerializeIntArray(stream, _reserved, ReservedSize, typeof(uint));
    }

    public void Deserialize(Stream stream)
    {
        // Deserialize creates fresh header and options objects, replacing any set earlier.
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);

        _options = new EthernetOptions();
        _options.Deserialize(stream);

        _reserved = Structure.DeserializeIntArray<uint>(stream, ReservedSize, typeof(uint));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
