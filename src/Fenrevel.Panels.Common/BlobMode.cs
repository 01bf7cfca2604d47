/*
 * Lists the blob modes held by ITcpServer.BlobMode; None is 0, the default.
 */
namespace Fenrevel.Panels.Common
{
    public enum BlobMode
    {
        None,
        Vm1000,
        Gtsa7
    }
}
