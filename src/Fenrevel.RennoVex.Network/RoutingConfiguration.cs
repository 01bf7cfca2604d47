/*
 * Represents one routing entry, holding its type, credentials, endpoint and URI prefix, and
 * converts it to and from the protocol's RoutingListStruct and a "routing" XML element. The XML
 * form stores the IP and the port separately, and Update(XmlElement) rebuilds EndPoint from them
 * after reading every child. Update(RoutingListStruct) builds EndPoint directly and leaves the
 * Port property at 0, so only the int constructor and the XML path set Port.
 */
using System.Globalization;
using System.Net;
using System.Xml;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using System;

namespace Fenrevel.RennoVex.Network
{
    public sealed class RoutingConfiguration
    {
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;

        public string UriPrefix { get; set; } = string.Empty;
        #region Construction

        /// <summary>
        /// The port becomes the default used when the XML element has no Port child.
        /// </summary>
        public RoutingConfiguration(int port)
        {
            Port = port;
        }

        public RoutingConfiguration(RoutingListStruct routingEntry)
        {
            Update(routingEntry);
        }

        #endregion Construction

        #region Configuration

        public ObjectTypeId Type { get; set; }

        public IPEndPoint EndPoint { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Type, credentials and prefix are always copied; the endpoint is set only if the address
        /// parses, and "$$LOCAL$$" maps to loopback. A name that is not an IP literal makes Parse
        /// throw, so EndPoint keeps its previous value, which is null for a new entry. Always
        /// returns true.
        /// </summary>
        public bool Update(RoutingListStruct routingEntry)
        {
            Type = (ObjectTypeId)(int)routingEntry.Type;
            Username = routingEntry.Username;
            Password = routingEntry.Password;
            try
            {
                var ipAddress = routingEntry.IPOrNetBiosName == "$$LOCAL$$"
                    ? IPAddress.Parse("127.0.0.1")
                    : IPAddress.Parse(routingEntry.IPOrNetBiosName);
                // The struct's uint port is cast to int; IPEndPoint throws for an out-of-range
                // port, which the catch also absorbs.
                EndPoint = new IPEndPoint(ipAddress, (int)routingEntry.Port);
            }
            catch
            {
            }
            UriPrefix = routingEntry.UriPrefix;
            return true;
        }

        public void Get(RoutingListStruct routingEntry)
        {
            routingEntry.Type = (uint)Type;
            routingEntry.Username = Username;
            routingEntry.Password = Password;
            routingEntry.IPOrNetBiosName = EndPoint.Address.ToString();
            routingEntry.Port = (uint)EndPoint.Port;
            routingEntry.UriPrefix = UriPrefix;
         }

        /// <summary>
        /// Child order is Type as an integer, then Password, Username, IPOrNetBiosName, Port and
        /// uriPrefix; Update(XmlElement) reads these same names back in any order.
        /// </summary>
        public XmlElement Get(XmlDocument doc)
        {
            var eRoute = doc.CreateElement("routing");
            var eType = doc.CreateElement("Type");
            eType.InnerText = ((int)Type).ToString(CultureInfo.InvariantCulture);
            eRoute.AppendChild(eType);

            var ePassword = doc.CreateElement("Password");
            ePassword.InnerText = Password;
            eRoute.AppendChild(ePassword);

            var eUsername = doc.CreateElement("Username");
            eUsername.InnerText = Username;
            eRoute.AppendChild(eUsername);

            var eIp = doc.CreateElement("IPOrNetBiosName");
            eIp.InnerText = EndPoint.Address.ToString();
            eRoute.AppendChild(eIp);

            var ePort = doc.CreateElement("Port");
            ePort.InnerText = EndPoint.Port.ToString(CultureInfo.InvariantCulture);
            eRoute.AppendChild(ePort);

            var eUriPrefix = doc.CreateElement("uriPrefix");
            eUriPrefix.InnerText = UriPrefix;
            eRoute.AppendChild(eUriPrefix);

            return eRoute;
        }

        public void Update(XmlElement elem)
        {
            var ipAddress = IPAddress.Any;

            foreach (var node in elem)
            {
                if (node.GetType() == typeof(XmlElement))
                {
                    var subItem = node as XmlElement;
                    if (subItem.Name == "Type")
                    {
                        try
                        {
                            Type = (ObjectTypeId)int.Parse(subItem.InnerText, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }
                    else if (subItem.Name == "Port")
                    {
                        try
                        {
                            Port = int.Parse(subItem.InnerText, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }
                    else if (subItem.Name == "Password")
                    {
                        Password = subItem.InnerText;
                    }
                    else if (subItem.Name == "Username")
                    {
                        Username = subItem.InnerText;
                    }
                    else if (subItem.Name == "IPOrNetBiosName")
                    {
                        try
                        {
                            ipAddress = IPAddress.Parse(subItem.InnerText);
                        }
                        catch
                        {
                        }
                    }
                    else if (subItem.Name == "uriPrefix")
                    {
                        UriPrefix = subItem.InnerText;
                    }
                }
            }
            // Built after the loop so that the order of the child elements does not matter.
            EndPoint = new IPEndPoint(ipAddress, Port);
        }

        #endregion Configuration
    }
}
