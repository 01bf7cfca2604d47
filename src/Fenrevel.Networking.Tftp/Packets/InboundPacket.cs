/*
 * Parses a received datagram into a typed packet. It reads the big-endian opcode first, then reads
 * the fields for that opcode and fills only the matching property (ReadRequest, WriteRequest,
 * Data, Ack or Error). The other properties stay null, so callers must switch on Opcode before
 * reading one.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class InboundPacket
{
    public InboundPacket(byte[] data, int length)
    {
        var reader = new PacketReader(data, length);

        // With fewer than two bytes, the reader returns 0, which maps to Unknown; values outside
        // the enum, such as 6, are kept as is and fall to the default case.
        Opcode = (Opcode)reader.ReadUInt16();

        switch (Opcode)
        {
            case Opcode.ReadRequest:
            {
                var fileName = reader.ReadString();
                var mode = reader.ReadString();

                // Option strings after the mode are not read, so a parsed read request always has
                // FirstBlock 1.
                ReadRequest = new ReadRequestPacket(fileName, mode, 1);
            }

            break;

            case Opcode.WriteRequest:
            {
                var fileName = reader.ReadString();
                var mode = reader.ReadString();

                WriteRequest = new WriteRequestPacket(fileName, mode);
            }

            break;

            case Opcode.Data:
            {
                var blockNumber = reader.ReadUInt16();
                var content = reader.ReadData();
                Data = new DataPacket(blockNumber, content);
            }

            break;

            case Opcode.Acknowledgement:
            {
                var blockNumber = reader.ReadUInt16();
                Ack = new AckPacket(blockNumber);
            }

            break;

            case Opcode.Error:
            {
                var errorCode = reader.ReadUInt16();
                var errorMessage = reader.ReadString();
                Error = new ErrorPacket(errorCode, errorMessage);
            }

            break;

            // Unknown opcodes leave every typed property null.
            default:
                break;
        }
    }

    public Opcode Opcode { get; }

    public ReadRequestPacket ReadRequest { get; }

    public WriteRequestPacket WriteRequest { get; }

    public DataPacket Data { get; }

    public AckPacket Ack { get; }

    public ErrorPacket Error { get; }
}
