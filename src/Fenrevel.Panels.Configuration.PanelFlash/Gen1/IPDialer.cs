/*
 * IP dialer flash record: a device header, a UDP protocol port stored as a ushort, then a table of
 * 5 IP reporting entries. Serialize and Deserialize use this order and this count, so changing
 * either one shifts everything after it in the stream. Init allocates all 5 entries and leaves the
 * port to InitFields.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class IPDialer : IFlashDeviceRecord
{
    // maximum number of entries in dialer UDP cellular table
    private const int IPReportingTableEntryMax = 5;

    private PDeviceFlashHeader _deviceHeader;
    private ushort _udpProtocolPort;
    private IPDialerTableEntry[] _iPDialerTables;

    public FlashHeader Header
    {
        // Reads through _deviceHeader, so it needs a header from Deserialize or the DeviceHeader
        // setter first.
        get => _deviceHeader.Header;
        set => _deviceHeader.Header = value;
    }

    public PDeviceFlashHeader DeviceHeader
    {
        get => _deviceHeader;
        set => _deviceHeader = value;
    }

    public ushort UdpProtocolPort
    {
        get => _udpProtocolPort;
        set => _udpProtocolPort = value;
    }

    public IPDialerTableEntry[] IPDialerTables
    {
        get => _iPDialerTables;
        set => _iPDialerTables = value;
    }

    public void Serialize(Stream stream)
    {
        _deviceHeader.Serialize(stream);
        // The port is passed with ushort width, matching the read in Deserialize.
        Structure.SerializeInt(
            stream,
            _udpProtocolPort,
            typeof(ushort));
        Structure.SerializeArray(
            stream,
            _iPDialerTables,
            IPReportingTableEntryMax);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _udpProtocolPort = Structure.DeserializeInt<ushort>(
            stream,
            typeof(ushort));
        _iPDialerTables = Structure.DeserializeArray<IPDialerTableEntry>(
            stream,
            IPReportingTableEntryMax);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Allocated after InitFields, so this array replaces whatever InitFields may have set.
        IPDialerTables =
            Structure.NewArray<IPDialerTableEntry>(IPReportingTableEntryMax);
    }
}
