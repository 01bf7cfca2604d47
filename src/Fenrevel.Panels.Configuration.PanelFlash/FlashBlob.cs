/*
 * Reads and writes a binary blob record: a FlashHeaderLarge, a type byte, an id byte and the raw
 * content bytes. Serialize sets the header's Length from the content size before writing.
 * Deserialize uses that Length to size the content it reads and to check it.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public class FlashBlob : IFlashSerializable
{
    /// <summary>
    /// These are the bytes before the content: 8 for FlashHeaderLarge (2 + 4 + 2) plus 1 type and 1
    /// id, so a 100-byte blob stores Length 110.
    /// </summary>
    private const uint SizeOf = 10;

    private FlashHeaderLarge _header;
    private BlobTypes _type;
    private BlobIds _id;
    private byte[] _content;

    public FlashHeaderLarge Header { get => _header; set => _header = value; }
    public BlobTypes Type { get => _type; set => _type = value; }
    public BlobIds Id { get => _id; set => _id = value; }
    public byte[] Content { get => _content; set => _content = value; }

    public void Serialize(Stream stream)
    {
        _header.Length = (uint)(SizeOf + _content.Length);
        _header.Serialize(stream);
        Structure.SerializeInt(stream, _type, typeof(byte));
        Structure.SerializeInt(stream, _id, typeof(byte));
        stream.Write(_content, 0, _content.Length);
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeaderLarge();
        _header.Deserialize(stream);
        _type = Structure.DeserializeInt<BlobTypes>(stream, typeof(byte));
        _id = Structure.DeserializeInt<BlobIds>(stream, typeof(byte));
        if (_header.Length < SizeOf)
        {
            throw new ArgumentException("Blob content length incorrect.");
        }

        var contentLength = _header.Length - SizeOf;
        // Rejects lengths that cannot fit an int-indexed array, or that exceed the bytes left on a
        // seekable stream; a short read below also throws.
        if (contentLength > int.MaxValue || (stream.CanSeek && contentLength > stream.Length - stream.Position))
        {
            throw new ArgumentException("Blob content length incorrect.");
        }

        _content = new byte[contentLength];
        if (stream.Read(_content, 0, (int)contentLength) != contentLength)
        {
            throw new ArgumentException("Blob content length incorrect.");
        }
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
