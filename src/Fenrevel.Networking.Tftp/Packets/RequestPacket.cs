/*
 * Shared fields of read and write requests: the file name and transfer mode.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class RequestPacket : Packet
{
    protected RequestPacket(string fileName, string mode, Opcode opcode)
        : base(opcode)
    {
        FileName = fileName;
        Mode = mode;
    }

    public string FileName { get; }

    public string Mode { get; }
}
