/*
 * Holds one SIP connection's route, name and IP address for audio server configuration.
 */
namespace Fenrevel.RennoVex.Network.Client
{
    public sealed class SipInfo
    {
        public string Route { get; set; }
        public string Name { get; set; }
        public string IPAddress { get; set; }
    }
}
