/*
 * One row of the IP reporting table: a panel id, an event mask, then a fixed-length array of IP
 * dialer targets sized by PanelFlash.IPDialerTableEntry.MaximumIPReportingTargets. The two
 * byte-width fields come first and each target follows in turn; Deserialize reads them back in
 * that order. Init gives the entry its full target array.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class IPDialerTableEntry : IFlashSerializable
{
    private byte _panelId;
    private IPDialerTableEntryEventMask _eventMask;
    private IPDialerTarget[] _iPDialerTargets;

    public byte PanelId
    {
        get => _panelId;
        set => _panelId = value;
    }

    public IPDialerTableEntryEventMask EventMask
    {
        get => _eventMask;
        set => _eventMask = value;
    }

    public IPDialerTarget[] IPDialerTargets
    {
        get => _iPDialerTargets;
        set => _iPDialerTargets = value;
    }

    public void Serialize(Stream stream)
    {
        Structure.SerializeInt(
        stream,
        _panelId,
        typeof(byte));
        Structure.SerializeInt(
            stream,
            _eventMask,
            typeof(byte));
        // The shared constant, not the array's length, fixes how many targets the layout carries.
        Structure.SerializeArray(
         stream,
            _iPDialerTargets,
            PanelFlash.IPDialerTableEntry.MaximumIPReportingTargets);
    }

    public void Deserialize(Stream stream)
    {
        _panelId = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _eventMask =
            Structure.DeserializeInt<IPDialerTableEntryEventMask>(
                stream, typeof(byte));
        _iPDialerTargets = Structure.DeserializeArray<IPDialerTarget>(
            stream,
            PanelFlash.IPDialerTableEntry.MaximumIPReportingTargets);
    }

    public void Init()
    {
        Structure.InitFields(this);
        // Allocated with the same constant that Serialize and Deserialize use, so a newly
        // initialised entry has as many targets as the stream layout.
        IPDialerTargets =
            Structure.NewArray<IPDialerTarget>(
                PanelFlash.IPDialerTableEntry.MaximumIPReportingTargets);
    }
}
