/*
 * A 6-byte record header of three ushorts (data type, length and flags), written and read in that
 * order. The length field is 16 bits, so it holds at most 65535; FlashHeaderLarge carries a 32-bit
 * length instead.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class FlashHeader : IFlashSerializable
{
    private FlashDataType _dataType;
    private ushort _length;
    private ushort _flags;

    public FlashDataType DataType
    {
        get => _dataType;
        set => _dataType = value;
    }

    public ushort Length
    {
        get => _length;
        set => _length = value;
    }

    public ushort Flags
    {
        get => _flags;
        set => _flags = value;
    }

    public void Serialize(Stream stream)
    {
        // The FlashDataType enum is narrowed to a ushort on the wire.
        Structure.SerializeInt(stream, _dataType, typeof(ushort));
        Structure.SerializeInt(stream, _length, typeof(ushort));
        Structure.SerializeInt(stream, _flags, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _dataType = Structure.DeserializeInt<FlashDataType>(stream, typeof(ushort));
        _length = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _flags = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
