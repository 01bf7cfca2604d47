namespace Fenrevel.Networking.Tftp;

using Packets;
using System.IO;

/// <summary>
/// Reads a file: each data block in order is kept and acknowledged; a block shorter than 512 bytes
/// ends the transfer. Content holds what arrived so far, also after a failure.
/// </summary>
internal sealed class GetOperation : Operation
{
    private readonly MemoryStream _content = new();
    private ushort _nextBlock;

    public GetOperation(string hostAndPort, string fileName)
        : base(hostAndPort, fileName)
    {
    }

    public override byte[] Content => _content.ToArray();

    protected override Packet CreateRequest()
    {
        _nextBlock = FirstBlock;
        return new ReadRequestPacket(FileName, Common.Mode, FirstBlock);
    }

    protected override void Dispatch(InboundPacket packet)
    {
        if (packet.Opcode != Opcode.Data)
        {
            return;
        }

        if (packet.Data.BlockNumber == _nextBlock)
        {
            _content.Write(packet.Data.Data, 0, packet.Data.Length);
            BytesTransferred += packet.Data.Length;
            Send(new AckPacket(_nextBlock++));
            if (packet.Data.IsLastPacket)
            {
                Finish(true);
            }
        }
        else if (packet.Data.BlockNumber == (ushort)(_nextBlock - 1))
        {
            Transmit();
        }
    }
}
