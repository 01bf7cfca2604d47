/*
 * Flash record holding a header and a pool of 100 ushort values. Serialize writes the header and
 * then exactly ZonePoolSize values of ushort width, Deserialize reads them back in the same order,
 * and Init creates a zero-filled array of that size.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class ZoneAssignmentPool :
    IFlashRecord,
    IFlashSerializable
{
    /// <summary>
    /// Sets both the serialized count and the size of the array Init creates, so changing it
    /// changes the record layout.
    /// </summary>
    public static readonly int ZonePoolSize = 100;

    private FlashHeader _header;
    private ushort[] _zonePools;

    public FlashHeader Header
    {
        get => _header;
        set => _header = value;
    }

    public ushort[] ZonePools
    {
        get => _zonePools;
        set => _zonePools = value;
    }

    public void Serialize(Stream stream)
    {
        _header.Serialize(stream);
        Structure.SerializeIntArray(
            stream,
            _zonePools,
            ZonePoolSize,
            typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeader();
        _header.Deserialize(stream);
        _zonePools = Structure.DeserializeIntArray<ushort>(
            stream,
            ZonePoolSize,
            typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
        // A new ushort array starts with every element 0.
        ZonePools = new ushort[ZonePoolSize];
    }
}
