namespace Fenrevel.Networking.Tftp;

/// <summary>
/// Creates client operations against a TFTP server given as "host" or "host:port" (port 69 when
/// none is given). The operations are driven by polling Service() or by Execute().
/// </summary>
public static class Client
{
    public static IOperation CreateGet(string hostAndPort, string fileName) =>
        new GetOperation(hostAndPort, fileName);

    /// <summary>
    /// interpacketDelay is the pause, in milliseconds, before each data block after the first.
    /// </summary>
    public static IOperation CreatePut(string hostAndPort, string fileName, byte[] data, int interpacketDelay) =>
        new PutOperation(hostAndPort, fileName, data, interpacketDelay);
}
