/*
 * Collects the DNS-eligible IPv4 unicast addresses of local network interfaces whose type passes
 * In against Ethernet, Wi-Fi and PPP. Each address is returned as text. The list is built once, so
 * callers read a snapshot and don't query the interfaces again.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Fenrevel.RennoVex.Core;

public static class NetworkInterfaces
{
    public static IReadOnlyCollection<string> GetInterfaces()
        => NetworkInterface.GetAllNetworkInterfaces()
            .Where(iface => iface.NetworkInterfaceType.In(NetworkInterfaceType.Ethernet, NetworkInterfaceType.Wireless80211, NetworkInterfaceType.Ppp))
            .SelectMany(iface => iface.GetIPProperties().UnicastAddresses)
            .Where(ip => ip.IsDnsEligible && ip.Address.AddressFamily == AddressFamily.InterNetwork)
            .Select(ip => $"{ip.Address}")
            .ToList();
}
