/*
 * Data packet carrying one numbered block of file content; a block shorter than 512 bytes ends the
 * transfer.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class DataPacket : Packet
{
    public DataPacket(ushort blockNumber, byte[] data)
        : base(Opcode.Data)
    {
        BlockNumber = blockNumber;
        Data = data;
    }

    public ushort BlockNumber { get; }

    public byte[] Data { get; }

    public int Length => Data.Length;

    /// <summary>
    /// A block of exactly 512 bytes is not last, so content whose length is a multiple of 512 needs
    /// a trailing empty block.
    /// </summary>
    public bool IsLastPacket => Length < Common.DataPacketMaxLength;
}
