/*
 * Holds an object URI together with the address, port, object type and optional credentials of the
 * end point it routes to, and turns them into a route description for the network client. The
 * route's prefix is built from the URI's Address.
 */
#nullable enable

using System;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Specifies an end point together with an URI that is valid when routing to this end point.
    /// </summary>
    public sealed class ObjectUriEndPoint
    {
        public ObjectUriEndPoint(ObjectUri uri, ObjectTypeId objectType, Int32 port, String ipAddress, String username, String password)
        {
            Uri = uri;
            Type = objectType;
            IPAddress = ipAddress;
            Username = username;
            Password = password;
            Port = port;
        }

        /// <summary>
        /// Credentials default to empty strings, so ToRouteInfo passes an empty username and
        /// password for such end points.
        /// </summary>
        public ObjectUriEndPoint(ObjectUri uri, ObjectTypeId objectType, Int32 port, String ipAddress)
            : this(uri, objectType, port, ipAddress, String.Empty, String.Empty) { }
        
        public ObjectUri Uri { get; set; }

        public String IPAddress { get; }
        
        public ObjectTypeId Type { get; }
        
        public String Username { get; }
        
        public String Password { get; }
        
        public Int32 Port { get; }
        
        public static String Local { get; } = "$$LOCAL$$";

        /// <summary>
        /// Null strings become empty strings, and a null Uri gives a null UriPrefix rather than an
        /// exception.
        /// </summary>
        public Fenrevel.RennoVex.Network.Client.RouteInfo ToRouteInfo()
            => new Fenrevel.RennoVex.Network.Client.RouteInfo
            {
                IPOrNetBIOSName = IPAddress ?? String.Empty,
                Username = Username ?? String.Empty,
                Password = Password ?? String.Empty,
                Port = Port,
                Type = Type,
                // this is *NOT* a local URI -- it needs to be routed remotely
                UriPrefix = Uri != null ? ObjectUri.Create(Uri.Address) : null
            };
    }
}
