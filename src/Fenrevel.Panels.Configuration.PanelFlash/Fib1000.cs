/*
 * Reads and writes a device record: a PDeviceFlashHeader, a Fib1000Flags value stored as a 32-bit
 * uint, and eight reserved ushorts. Header forwards to the FlashHeader inside DeviceHeader.
 * Deserialize replaces DeviceHeader with a new object before reading into it.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class Fib1000 : IFlashDeviceRecord
{
    public static readonly int ReservedSize = 8;

    private PDeviceFlashHeader _deviceHeader;
    private Fib1000Flags _flags;
    private ushort[] _reservedBytes;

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

    public Fib1000Flags Flags
    {
        get => _flags;
        set => _flags = value;
    }

    public ushort[] ReservedBytes
    {
        get => _reservedBytes;
        set => _reservedBytes = value;
    }

    public void Serialize(Stream stream)
    {
        _deviceHeader.Serialize(stream);
        // Flags take 32 bits here and in Deserialize; reading them with any other width would
        // shift the reserved ushorts that follow.
        Structure.SerializeInt(stream, _flags, typeof(uint));
        Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _flags = Structure.DeserializeInt<Fib1000Flags>(stream, typeof(uint));
        _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
