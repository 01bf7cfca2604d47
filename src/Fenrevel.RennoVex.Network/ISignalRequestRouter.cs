using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// What a route and the signal requester need of their router (Router implements it).
    /// </summary>
    public interface ISignalRequestRouter
    {
        string? Uri { get; }
        Dictionary<string, Route> RoutingTable { get; }
        bool RouteTo(Route source, ProtocolBuffer data, uint priority);
    }
}
