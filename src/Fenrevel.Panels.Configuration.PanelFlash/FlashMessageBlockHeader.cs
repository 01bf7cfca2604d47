/*
 * Reads and writes a message block header: a name of fixed width MessageNameLength (41), then
 * flags, gain and tone id as single bytes, and a ushort frequency value. Serialize and Deserialize
 * use the same order and widths, so a change to one must be mirrored in the other to keep later
 * fields aligned.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public class FlashMessageBlockHeader : IFlashSerializable
{
    public static readonly int MessageNameLength = 41;

    private string _msgName;
    private MessageBlockFlags _flags;
    private byte _messageGain;
    private byte _toneId;
    private ushort _freqValue;

    public string MsgName { get => _msgName; set => _msgName = value; }
    public MessageBlockFlags Flags { get => _flags; set => _flags = value; }
    public byte MessageGain { get => _messageGain; set => _messageGain = value; }
    public byte ToneId { get => _toneId; set => _toneId = value; }
    public ushort FreqValue { get => _freqValue; set => _freqValue = value; }

    public void Serialize(Stream stream)
    {
        Structure.SerializeString(stream, _msgName, MessageNameLength);
        // MessageBlockFlags is written as a single byte and read back as one.
        Structure.SerializeInt(stream, _flags, typeof(byte));
        Structure.SerializeInt(stream, _messageGain, typeof(byte));
        Structure.SerializeInt(stream, _toneId, typeof(byte));
        Structure.SerializeInt(stream, _freqValue, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _msgName = Structure.DeserializeString(stream, MessageNameLength);
        _flags = Structure.DeserializeInt<MessageBlockFlags>(stream, typeof(byte));
        _messageGain = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _toneId = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _freqValue = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
