/*
 * TCP transport states; Connecting is 0 and therefore the default state.
 */
namespace Fenrevel.Panels.Common;

public enum TcpTransportState
{
    Connecting,
    Connected,
    ClosedOrError,
    ConnectionRefused
}
