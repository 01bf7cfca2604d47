/*
 * Holds one client's name, database revision and database server address, plus license object
 * counts keyed by feature index, which ClientComms fills for indexes 0 to MaxFeature - 1.
 */
using System.Collections.Generic;

namespace Fenrevel.RennoVex.Network.Client
{
    public sealed class ClientInformation
    {
        public const int MaxFeature = 64;

        public string Name { get; set; }
        public string DatabaseRevision { get; set; }
        public string DatabaseServerClientUri { get; set; }
        public string DatabaseServerClientIP { get; set; }
        public Dictionary<int, int> LicenseObjectCount { get; set; } = new Dictionary<int, int>();
    }
}
