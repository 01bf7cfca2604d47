/*
 * Opcode values that begin every packet on the wire.
 */
namespace Fenrevel.Networking.Tftp.Packets;

enum Opcode
{
    Unknown = 0,
    ReadRequest = 1,
    WriteRequest = 2,
    Data = 3,
    Acknowledgement = 4,
    Error = 5,
}
