/*
 * Shared protocol constants: default port, timeout and retry defaults, transfer mode, and packet
 * size limits.
 */
namespace Fenrevel.Networking.Tftp;

internal static class Common
{
    public const int DefaultTftpPort = 69;
    public const int Timeout = 500;
    public const int Retries = 3;
    public const int IntersessionRetries = 20;
    public const string Mode = "octet";
    /// <summary>
    /// 516 is 2 bytes of opcode, 2 bytes of block number and 512 bytes of data.
    /// </summary>
    public const int PacketMaxLength = 516;
    public const int DataPacketMaxLength = 512;
}
