/*
 * Base packet type that records the opcode used when serializing.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class Packet
{
    protected Packet(Opcode opcode)
    {
        Opcode = opcode;
    }

    public Opcode Opcode { get; }
}
