/*
 * Internal request that adds an expiration time and setters for either a response body or a
 * routing error.
 */
using Fenrevel.RennoVex.Network.Client;

namespace Fenrevel.RennoVex.ClientProtocol
{
    internal interface IRequest : IRequestBase
    {
        DateTime Expiration { get; }
        void SetResponseBody(object response);
        void SetResponseError(RoutingState error);
    }
}
