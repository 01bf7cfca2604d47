namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// Why a request got no normal reply, or a route's change of state (ClientComms maps the
    /// wire's RoutingStateStruct.ResponseTypeEnum onto it; the rest are set on the client side).
    /// </summary>
    public enum RoutingState
    {
        NoResponseReceived,
        DeviceConnection,
        InvalidResponse,
        TimedOut,
        InternalError,
    }
}
