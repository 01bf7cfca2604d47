/*
 * Converts between IPAddress and a uint whose most significant byte is the first octet on
 * little-endian hosts, and defines Ethernet configuration flags.
 */
using System;
using System.Net;

namespace System.Net
{
    public static partial class IPAddressExtensions
    {
        public static IPAddress ToIPAddress(this uint value)
        {
            return new IPAddress(
                (uint)(IPAddress.HostToNetworkOrder((long)value) >> 32));
        }

        public static uint ToUInt(this IPAddress value)
        {
            return (uint)(IPAddress.HostToNetworkOrder(BitConverter.ToUInt32(value.GetAddressBytes(), 0)) >> 32);
        }
    }
}

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum EthernetConfigurationFlags : ushort
    {
        DhcpEnabled = 0x0001,
        AutomaticPrivateIPAddress = 0x0002,
        UserConfiguredAlternateIPAddress = 0x0004,
        UserSpecifiedDnsServerAddress = 0x0008
    }
}
