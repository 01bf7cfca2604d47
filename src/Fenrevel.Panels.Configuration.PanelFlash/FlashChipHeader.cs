/*
 * Reads and writes a chip header record: a FlashHeaderLarge followed by the DMRCrc ushort, the
 * DbUpdateInUnixTime uint and a ushort message count, 8 bytes after the header. Deserialize
 * creates a new FlashHeaderLarge before reading, replacing any header set earlier.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public class FlashChipHeader : IFlashSerializable
{
    private FlashHeaderLarge _header;
    private ushort _dmrCrc;
    private uint _dbUpdateInUnixTime;
    private ushort _messageCount;

    public FlashHeaderLarge Header { get => _header; set => _header = value; }
    public ushort DMRCrc { get => _dmrCrc; set => _dmrCrc = value; }
    public uint DbUpdateInUnixTime { get => _dbUpdateInUnixTime; set => _dbUpdateInUnixTime = value; }
    public ushort MessageCount { get => _messageCount; set => _messageCount = value; }

    public void Serialize(Stream stream)
    {
        _header.Serialize(stream);
        Structure.SerializeInt(stream, _dmrCrc, typeof(ushort));
        Structure.SerializeInt(stream, _dbUpdateInUnixTime, typeof(uint));
        // Writes through the MessageCount property, which returns _messageCount unchanged.
        Structure.SerializeInt(stream, MessageCount, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeaderLarge();
        _header.Deserialize(stream);
        _dmrCrc = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _dbUpdateInUnixTime = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _messageCount = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
