/*
 * Reads and writes a record with a FlashHeader, two single-byte temperature thresholds and 98
 * reserved bytes, giving 100 bytes after the header. Each threshold is one byte, so it holds 0 to
 * 255. Deserialize builds a new FlashHeader before reading into it.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class FsaeOptions : IFlashRecord
{
    public static readonly int ReservedSize = 98;

    private FlashHeader _header;
    private byte _fsaeMonitorThresholdTemp;
    private byte _fsaeUnsafeThresholdTemp;
    private byte[] _reserved;

    public FlashHeader Header
    {
        get => _header;
        set => _header = value;
    }

    public byte FsaeMonitorThresholdTemp
    {
        get => _fsaeMonitorThresholdTemp;
        set => _fsaeMonitorThresholdTemp = value;
    }

    public byte FsaeUnsafeThresholdTemp
    {
        get => _fsaeUnsafeThresholdTemp;
        set => _fsaeUnsafeThresholdTemp = value;
    }

    public byte[] Reserved
    {
        get => _reserved;
        set => _reserved = value;
    }

    public void Serialize(Stream stream)
    {
        _header.Serialize(stream);
        Structure.SerializeInt(stream, _fsaeMonitorThresholdTemp, typeof(byte));
        Structure.SerializeInt(stream, _fsaeUnsafeThresholdTemp, typeof(byte));
        // Passes ReservedSize (98) as the count, the same count Deserialize reads back.
        Structure.SerializeIntArray(stream, _reserved, ReservedSize, typeof(byte));
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeader();
        _header.Deserialize(stream);
        _fsaeMonitorThresholdTemp = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _fsaeUnsafeThresholdTemp = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _reserved = Structure.DeserializeIntArray<byte>(stream, ReservedSize, typeof(byte));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
