using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Fenrevel.RennoVex.Util
{
    public static class IPUtilities
    {
        /// <summary>
        /// Sends count echo requests; the number of replies.
        /// </summary>
        public static int Ping(string address, int count, int timeout)
        {
            var replies = 0;
            using var ping = new System.Net.NetworkInformation.Ping();
            for (var i = 0; i < count; i++)
            {
                try
                {
                    if (ping.Send(address, timeout).Status == IPStatus.Success)
                    {
                        replies++;
                    }
                }
                catch (PingException)
                {
                }
            }

            return replies;
        }

        /// <summary>
        /// True for a loopback address or one of this machine's own.
        /// </summary>
        public static bool IsLocalAddress(string address)
        {
            var ip = IPAddress.Parse(address);
            return IPAddress.IsLoopback(ip) || LocalAddresses().Any(a => a.Equals(ip));
        }

        public static IEnumerable<IPAddress> GetLocalV4Addresses()
        {
            return LocalAddresses().Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).ToList();
        }

        private static IEnumerable<IPAddress> LocalAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(u => u.Address);
        }
    }
}
