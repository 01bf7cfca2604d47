/*
 * Reads and writes an Ethernet settings record in a fixed order: FlashHeader, EthernetOptions, PC
 * connection port, a reserved ushort and nine reserved uints. Deserialize builds new header and
 * options objects before filling them, so earlier references are replaced rather than updated.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class EthernetId : IFlashRecord
{
    public static readonly int ReservedSize = 9;

    private FlashHeader _header;
    private EthernetOptions _options;
    private ushort _pcConnectionPort;
    private ushort _reservedUshort;
    private uint[] _reserved;

    public FlashHeader Header
    {
        get => _header;
        set => _header = value;
    }

    public EthernetOptions Options
    {
        get => _options;
        set => _options = value;
    }

    public ushort PcConnectionPort
    {
        get => _pcConnectionPort;
        set => _pcConnectionPort = value;
    }

    public ushort ReservedUshort
    {
        get => _reservedUshort;
        set => _reservedUshort = value;
    }

    public uint[] Reserved
    {
        get => _reserved;
        set => _reserved = value;
    }

    public void Serialize(Stream stream)
    {
        _header.Serialize(stream);
        _options.Serialize(stream);
        Structure.SerializeInt(stream, _pcConnectionPort, typeof(ushort));
        Structure.SerializeInt(stream, _reservedUshort, typeof(ushort));
        // The reserved block passes ReservedSize (9) as its count, and these five writes must stay
        // in the same order as Deserialize's reads.
        Structure.SerializeIntArray(stream, _reserved, ReservedSize, typeof(uint));
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeader();
        _header.Deserialize(stream);
        _options = new EthernetOptions();
        _options.Deserialize(stream);
        _pcConnectionPort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _reservedUshort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _reserved = Structure.DeserializeIntArray<uint>(stream, ReservedSize, typeof(uint));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
