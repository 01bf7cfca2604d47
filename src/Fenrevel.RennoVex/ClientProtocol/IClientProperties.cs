using Fenrevel.Licensing;

namespace Fenrevel.RennoVex.ClientProtocol
{
    public interface IClientProperties
    {
        /// <summary>
        /// Name of the client
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The client's uri
        /// </summary>
        ObjectUri ServerClientUri { get; }

        /// <summary>
        /// The client's IP address
        /// </summary>
        string ServerClientIPAddress { get; }

        /// <summary>
        /// current database revision the client was built on
        /// </summary>
        string DatabaseRevision { get; }

        /// <summary>
        /// licensed counts per feature
        /// </summary>
        Dictionary<RennoVexFeatures, int> LicensedDeviceCounts { get; }
    }
}
