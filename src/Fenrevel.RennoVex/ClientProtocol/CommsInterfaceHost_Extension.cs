/*
 * Immutable result and event-argument types that the protocol host builds from incoming replies:
 * route and audio configuration objects handed to waiting requests, and arguments for signal and
 * connection events. Each type only exposes its constructor values through read-only properties.
 */
using Fenrevel.RennoVex.Network.Client;
using RoutingInfo = Fenrevel.RennoVex.Network.Client.RouteInfo;

namespace Fenrevel.RennoVex.ClientProtocol;

public sealed class RouteConfiguration(LocalAddressing addressing, RoutingInfo[] routes)
{
    public LocalAddressing Addressing { get; } = addressing;
    public RoutingInfo[] Routes { get; } = routes;
}

public sealed class AudioRouteConfiguration(SipInfo[]? sipRoutes)
{
    public SipInfo[]? SipRoutes { get; } = sipRoutes;
}

public sealed class SignalEventArgs(Signal signal, bool isDeleted) : EventArgs
{
    public Signal Signal { get; } = signal;
    /// <summary>
    /// True when raised from a signal delete, false from a signal update.
    /// </summary>
    public bool IsDeleted { get; } = isDeleted;
}

/// <summary>
/// IsConnected is true only for the DeviceConnection routing state; NoResponseReceived gives false.
/// </summary>
internal sealed class ConnectionEventArgs(ObjectUri uri, bool isConnected) : EventArgs
{
    public ObjectUri Uri { get; } = uri;
    public bool IsConnected { get; } = isConnected;
}
