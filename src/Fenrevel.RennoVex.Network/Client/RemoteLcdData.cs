/*
 * Holds a remote panel's serial number, its LCD text with CRLF pairs removed, and nine indicator
 * LED states, as ClientComms builds them from asynchronous remote data.
 */
namespace Fenrevel.RennoVex.Network.Client
{
    public class RemoteLcdData
    {
        public string PanelSerialNumber { get; set; }
        public string Lcd { get; set; }
        public RemoteLedState Sil { get; set; }
        public RemoteLedState Sup { get; set; }
        public RemoteLedState Alm { get; set; }
        public RemoteLedState Pwr { get; set; }
        public RemoteLedState Rel { get; set; }
        public RemoteLedState Trb { get; set; }
        public RemoteLedState Pre { get; set; }
        public RemoteLedState Eth { get; set; }
        public RemoteLedState Pzt { get; set; }
    }
}
