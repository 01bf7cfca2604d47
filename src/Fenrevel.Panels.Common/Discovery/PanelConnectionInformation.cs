/*
 * Plain string settings for reaching a panel: address, port, user code and version.
 */
namespace Fenrevel.Panels.Common.Discovery
{
    public sealed class PanelConnectionInformation
    {
        public string IPAddress { get; set; }

        public string Port { get; set; }

        public string UserCode { get; set; }

        public string Version { get; set; }
    }
}
