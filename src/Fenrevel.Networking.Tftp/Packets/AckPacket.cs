/*
 * Acknowledgement packet carrying the block number being acknowledged.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class AckPacket : Packet
{
    public AckPacket(ushort blockNumber)
        : base(Opcode.Acknowledgement)
    {
        BlockNumber = blockNumber;
    }

    public ushort BlockNumber { get; }
}
