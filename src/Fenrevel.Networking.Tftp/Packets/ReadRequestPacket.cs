/*
 * Read request that also records which block the transfer should start on.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal sealed class ReadRequestPacket : RequestPacket
{
    public ReadRequestPacket(string fileName, string mode, ushort firstBlock)
        : base(fileName, mode, Opcode.ReadRequest)
    {
        FirstBlock = firstBlock;
    }

    public ushort FirstBlock { get; private set; }
}
