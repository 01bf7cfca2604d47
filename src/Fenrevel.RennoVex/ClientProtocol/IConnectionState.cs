using Fenrevel.RennoVex.Network.Client;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// State held for a connection.
    /// </summary>
    internal interface IConnectionState
    {
        /// <summary>
        /// Version information of the connected end point
        /// </summary>
        VersionInfo VersionInfo { get; set; }
    }
}
