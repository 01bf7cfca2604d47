using Fenrevel.RennoVex.Network.Client;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Manages requests and responses on the server protocol.
    /// </summary>
    internal interface IRequestQueue
    {
        /// <summary>
        /// Set a response from the server or a remote device (CSB or offline device).
        /// </summary>
        /// <param name="tid">Transaction Id.</param>
        /// <param name="result">Response object.</param>
        void SetResponse(uint tid, object result);

        /// <summary>
        /// Set an error as a result from the server or remote device (CSB or offline
        /// device) or due to a network error.
        /// </summary>
        /// <param name="tid">Transaction Id.</param>
        /// <param name="state">Error indicator.</param>
        void SetError(uint tid, RoutingState state);

        /// <summary>
        /// Retrieve the current IRequest associated with the provided Transaction Id.
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        IRequest GetRequest(uint tid);
    }
}
