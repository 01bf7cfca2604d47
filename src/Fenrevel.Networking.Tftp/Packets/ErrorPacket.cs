/*
 * Error packet carrying a numeric error code and a message sent to the peer.
 */
namespace Fenrevel.Networking.Tftp.Packets;

internal class ErrorPacket : Packet
{
    public ErrorPacket(ushort code, string message)
        : base(Opcode.Error)
    {
        Code = code;
        Message = message;
    }

    public ushort Code { get; }

    public string Message { get; }
}
