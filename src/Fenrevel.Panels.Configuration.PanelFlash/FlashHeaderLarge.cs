/*
 * An 8-byte record header made of a ushort data type, a uint length and a ushort flags value, in
 * that order. Unlike FlashHeader, the data type is a plain ushort and the length is 32 bits.
 * FlashBlob sets this length from its content size before writing.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class FlashHeaderLarge : IFlashSerializable
{
    private ushort _dataType;
    private uint _length;
    private ushort _flags;

    public ushort DataType
    {
        get => _dataType;
        set => _dataType = value;
    }

    public uint Length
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
        Structure.SerializeInt(stream, _dataType, typeof(ushort));
        Structure.SerializeInt(stream, _length, typeof(uint));
        Structure.SerializeInt(stream, _flags, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _dataType = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _length = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _flags = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
