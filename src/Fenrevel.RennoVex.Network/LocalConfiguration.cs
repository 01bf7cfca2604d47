/*
 * Holds the device's own endpoint, network fields, name and URI prefix, and converts them to and
 * from two forms: the protocol AddressingStruct and an XML "local" element. The struct Update
 * merges only non-empty values and reports whether anything was set, which
 * DeviceConfiguration.SetConfiguration ORs into its pending address change. The XML pair
 * round-trips the settings file: DeviceConfiguration.Write calls Get(XmlDocument), and Read hands
 * the element back to Update(XmlElement).
 */
using System.Globalization;
using System.Net;
using System.Xml;
using Fenrevel.RennoVex.Network.FenrevelProtocol;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// The device's own address, port, network settings, name and URI prefix.
    /// </summary>
    public sealed class LocalConfiguration
    {
        /// <summary>
        /// These start empty rather than null, so Get writes empty strings until a value arrives.
        /// </summary>
        public string SubnetMask { get; set; } = string.Empty;
        public string IpGateway { get; set; } = string.Empty;
        public string Dns1 { get; set; } = string.Empty;
        public string Dns2 { get; set; } = string.Empty;
        public string UriPrefix { get; set; } = string.Empty;
        public string DeviceName { get; set; } = string.Empty;

        #region Construction

        public LocalConfiguration(int port, string uri)
        {
            // Starts by listening on every interface at the given port until an address is
            // configured.
            EndPoint = new IPEndPoint(IPAddress.Any, port);
            UriPrefix = uri;
        }

        public LocalConfiguration(AddressingStruct data)
        {
            EndPoint = new IPEndPoint(IPAddress.Any, 0);
            Update(data);
        }

        #endregion Construction

        #region Configuration

        public IPEndPoint EndPoint { get; set; }

        /// <summary>
        /// Read from the current endpoint, so it follows every replacement of EndPoint;
        /// DeviceConfiguration uses it as the default port for routing entries read from disk.
        /// </summary>
        public int Port => EndPoint.Port;

        /// <summary>
        /// Only non-empty fields overwrite; empty values keep the current setting. Returns true if
        /// anything was set.
        /// </summary>
        public bool Update(AddressingStruct data)
        {
            // Set whenever a field is assigned, even to the value it already had, so resending
            // identical settings still returns true.
            var changed = false;
            if (!string.IsNullOrEmpty(data.IPAddress))
            {
                try
                {
                    // An address that will not parse is ignored along with its port, and that does
                    // not count as a change.
                    var ipAddress = IPAddress.Parse(data.IPAddress);
                    // A port above 65535 makes IPEndPoint throw, which the catch swallows, so the
                    // address is dropped too.
                    EndPoint = new IPEndPoint(ipAddress, (int)data.Port);
                    changed = true;
                }
                catch
                {
                }
            }
            else if (data.Port != 0)
            {
                EndPoint = new IPEndPoint(IPAddress.Any, (int)data.Port);
                changed = true;
            }

            // The remaining fields follow the same rule: an empty value keeps the current setting.
            if (!string.IsNullOrEmpty(data.SubnetMask))
            {
                SubnetMask = data.SubnetMask;
                changed = true;
            }

            if (!string.IsNullOrEmpty(data.IPGateway))
            {
                IpGateway = data.IPGateway;
                changed = true;
            }

            if (!string.IsNullOrEmpty(data.DNS1))
            {
                Dns1 = data.DNS1;
                changed = true;
            }

            if (!string.IsNullOrEmpty(data.DNS2))
            {
                Dns2 = data.DNS2;
                changed = true;
            }

            if (!string.IsNullOrEmpty(data.DeviceName))
            {
                DeviceName = data.DeviceName;
                changed = true;
            }

            if (!string.IsNullOrEmpty(data.UriPrefix))
            {
                UriPrefix = data.UriPrefix;
                changed = true;
            }

            // DeviceConfiguration uses this result so that ApplyRoutes pushes the new name and URI
            // to the router.
            return changed;
        }

        public void Get(AddressingStruct data)
        {
            // Always sends every field, including empty ones.
            data.IPAddress = EndPoint.Address.ToString();
            data.Port = (uint)EndPoint.Port;
            data.SubnetMask = SubnetMask;
            data.IPGateway = IpGateway;
            data.DNS1 = Dns1;
            data.DNS2 = Dns2;
            data.DeviceName = DeviceName;
            data.UriPrefix = UriPrefix;
        }

        public XmlElement Get(XmlDocument doc)
        {
            // The child element names here must match those Update(XmlElement) looks for,
            // including the lower-case "uriPrefix".
            var eLocal = doc.CreateElement("local");

            var eIpAddress = doc.CreateElement("IPAddress");
            eIpAddress.InnerText = EndPoint.Address.ToString();
            eLocal.AppendChild(eIpAddress);

            var eIpPort = doc.CreateElement("Port");
            // Invariant culture, so Update parses the port back the same way in any locale.
            eIpPort.InnerText = EndPoint.Port.ToString(CultureInfo.InvariantCulture);
            eLocal.AppendChild(eIpPort);

            var eSubnetMask = doc.CreateElement("SubnetMask");
            eSubnetMask.InnerText = SubnetMask;
            eLocal.AppendChild(eSubnetMask);

            var eIpGateway = doc.CreateElement("IPGateway");
            eIpGateway.InnerText = IpGateway;
            eLocal.AppendChild(eIpGateway);

            var eDns1 = doc.CreateElement("DNS1");
            eDns1.InnerText = Dns1;
            eLocal.AppendChild(eDns1);

            var eDns2 = doc.CreateElement("DNS2");
            eDns2.InnerText = Dns2;
            eLocal.AppendChild(eDns2);

            var eDeviceName = doc.CreateElement("DeviceName");
            eDeviceName.InnerText = DeviceName;
            eLocal.AppendChild(eDeviceName);

            var eUriPrefix = doc.CreateElement("uriPrefix");
            eUriPrefix.InnerText = UriPrefix;
            eLocal.AppendChild(eUriPrefix);

            return eLocal;
        }

        /// <summary>
        /// Unlike the struct Update, empty XML values do overwrite the current settings.
        /// </summary>
        public void Update(XmlElement elem)
        {
            // A missing or unparsable address falls back to every interface, and a missing port
            // falls back to 0.
            var ipAddress = IPAddress.Any;
            var ipPort = 0;

            foreach (var node in elem)
            {
                // Text, comment and whitespace nodes are skipped.
                if (node.GetType() == typeof(XmlElement))
                {
                    var subItem = node as XmlElement;
                    if (subItem.Name == "IPAddress")
                    {
                        try
                        {
                            // When an element fails to parse, the value kept is the one from an
                            // earlier IPAddress element, or Any if there was none. When several
                            // parse, the last one wins.
                            ipAddress = IPAddress.Parse(subItem.InnerText);
                        }
                        catch
                        {
                        }
                    }
                    else if (subItem.Name == "Port")
                    {
                        try
                        {
                            // The same applies to the port: a failed parse keeps the earlier value
                            // or 0.
                            ipPort = int.Parse(subItem.InnerText, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }
                    else if (subItem.Name == "SubnetMask")
                    {
                        // A field whose element is absent keeps its current value; only elements
                        // that are present overwrite, even with empty text.
                        SubnetMask = subItem.InnerText;
                    }
                    else if (subItem.Name == "IPGateway")
                    {
                        IpGateway = subItem.InnerText;
                    }
                    else if (subItem.Name == "DNS1")
                    {
                        Dns1 = subItem.InnerText;
                    }
                    else if (subItem.Name == "DNS2")
                    {
                        Dns2 = subItem.InnerText;
                    }
                    else if (subItem.Name == "DeviceName")
                    {
                        DeviceName = subItem.InnerText;
                    }
                    else if (subItem.Name == "uriPrefix")
                    {
                        UriPrefix = subItem.InnerText;
                    }
                }
            }
            // The endpoint is rebuilt from the parsed values; the one set in the constructor is
            // always replaced.
            EndPoint = new IPEndPoint(ipAddress, ipPort);
        }
        #endregion Configuration
    }
}
