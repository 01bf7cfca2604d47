namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// What travels on a queue: a data message, or the acknowledgement of one.
/// </summary>
public enum CloudMessageType : byte
{
    Data,
    Ack,
}

/// <summary>
/// The envelope of every MQTT payload between two cloud connectors: its type, the queue of the
/// sender (where an acknowledgement goes), the sender's message id and, for data, the protocol
/// message bytes.
/// </summary>
public sealed class CloudMessage
{
    public CloudMessageType Type { get; private set; }

    public string Source { get; private set; } = string.Empty;

    public uint Id { get; private set; }

    public byte[] Data { get; private set; } = Array.Empty<byte>();

    public static CloudMessage Create(CloudMessageType type, string source, uint id, byte[] data = null)
    {
        return new CloudMessage { Type = type, Source = source, Id = id, Data = data ?? Array.Empty<byte>() };
    }

    public bool From(byte[] bytes)
    {
        try
        {
            var reader = new BufferReader(bytes);
            reader.Read(out byte type);
            reader.Read(out string source);
            reader.Read(out uint id);
            reader.ReadToEnd(out var data);
            if (!Enum.IsDefined((CloudMessageType)type))
            {
                return false;
            }

            Type = (CloudMessageType)type;
            Source = source;
            Id = id;
            Data = data;
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    public byte[] ToBytes()
    {
        var bytes = Array.Empty<byte>();
        var writer = new BufferWriter(ref bytes);
        writer.Write((byte)Type);
        writer.Write(Source);
        writer.Write(Id);
        writer.WriteToEnd(Data);
        return writer.ToArray();
    }
}
