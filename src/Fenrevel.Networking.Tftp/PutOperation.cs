namespace Fenrevel.Networking.Tftp;

using Packets;
using System;
using System.Threading;

/// <summary>
/// Writes a file in 512-byte blocks numbered from 1, each sent once the previous one is
/// acknowledged (the write request is acknowledged as block 0). A final block shorter than 512
/// bytes, empty when the length is a multiple of 512, ends the transfer.
/// </summary>
internal sealed class PutOperation : Operation
{
    private readonly byte[] _data;
    private readonly int _interpacketDelay;
    private ushort _block;

    public PutOperation(string hostAndPort, string fileName, byte[] data, int interpacketDelay)
        : base(hostAndPort, fileName)
    {
        _data = data;
        _interpacketDelay = interpacketDelay;
    }

    protected override Packet CreateRequest() => new WriteRequestPacket(FileName, Common.Mode);

    protected override void Dispatch(InboundPacket packet)
    {
        if (packet.Opcode != Opcode.Acknowledgement || packet.Ack.BlockNumber != _block)
        {
            return;
        }

        var offset = _block * Common.DataPacketMaxLength;
        if (_block > 0)
        {
            BytesTransferred = Math.Min(offset, _data.Length);
            if (offset > _data.Length)
            {
                Finish(true);
                return;
            }

            Thread.Sleep(_interpacketDelay);
        }

        var block = new byte[Math.Min(Common.DataPacketMaxLength, _data.Length - offset)];
        Array.Copy(_data, offset, block, 0, block.Length);
        Send(new DataPacket(++_block, block));
    }
}
