/*
 * Write request that carries only the inherited file name and mode.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal sealed class WriteRequestPacket : RequestPacket
{
    public WriteRequestPacket(string fileName, string mode)
        : base(fileName, mode, Opcode.WriteRequest)
    {
    }
}
