/*
 * Converts packets to and from wire bytes. Serialize writes the opcode, then the fields for the
 * packet's runtime type through a PacketBuilder, so every field lands at its offset and within 516
 * bytes. Deserialize hands parsing to InboundPacket.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal static class PacketSerializer
{
    public static byte[] Serialize(Packet packet)
    {
        var builder = new PacketBuilder();

        builder.WriteUInt16((ushort)packet.Opcode);

        // A field that does not fit is left out, because the builder writes nothing when space
        // runs out.
        switch (packet)
        {
            case ReadRequestPacket request:
                builder.WriteString(request.FileName);
                builder.WriteString(request.Mode);

                // The block option is added only for a start other than 1; for example, FirstBlock
                // 5 adds "block=5" plus a zero byte after the mode.
                if (request.FirstBlock != 1)
                {
                    builder.WriteString($"block={request.FirstBlock}");
                }

            break;

            case WriteRequestPacket request:
                builder.WriteString(request.FileName);
                builder.WriteString(request.Mode);
            break;

            case DataPacket data:
                // Block number plus 512 bytes of data fills the 516-byte buffer exactly.
                builder.WriteUInt16(data.BlockNumber);
                builder.WriteData(data.Data);
            break;

            case AckPacket ack:
                builder.WriteUInt16(ack.BlockNumber);
            break;

            case ErrorPacket error:
                builder.WriteUInt16(error.Code);
                builder.WriteString(error.Message);
            break;
        }

        var result = builder.ToArray();

        return result;
    }

    public static InboundPacket Deserialize(byte[] data, int length)
    {
        var packet = new InboundPacket(data, length);
        return packet;
    }
}
