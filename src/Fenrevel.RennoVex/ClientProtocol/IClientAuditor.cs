using Fenrevel.RennoVex.Network.Client;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Interface to track various client actions.
    /// </summary>
    public interface IClientAuditor
    {
        /// <summary>
        /// Audit a device specific ObjectUri action performed by a user via the client
        /// </summary>
        /// <param name="uri">device uri</param>
        /// <param name="command">action</param>
        void Audit(ObjectUri uri, ClientObjectCommandId command);

        /// <summary>
        /// Audit a signal specific action performed by a user via the client
        /// </summary>
        /// <param name="signal">signal</param>
        /// <param name="command">action</param>
        /// <param name="wasAnnunciated">whether the signal was annunciated</param>
        void Audit(Signal signal, ClientSignalCommandId command, bool? wasAnnunciated);

        /// <summary>
        /// Audit an ObjectCommandId generically (such as reset, silence, etc.)
        /// </summary>
        /// <param name="uri">device uri</param>
        /// <param name="command">action</param>
        void Audit(ObjectUri uri, ObjectCommandId command);
    }
}
