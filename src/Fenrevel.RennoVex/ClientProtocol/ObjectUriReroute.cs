#nullable enable

using System;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol
{
    internal sealed class ObjectUriReroute
    {
        private readonly ObjectUri _localUri;

        public ObjectUriReroute(ObjectUri local)
        {
            _localUri = local;
        }

        public ObjectUri ToLocal(ObjectUri networkUri)
        {
            // Only a strict descendant of the routed URI is shortened; an equal or unrelated URI
            // comes back unchanged.
            if (!_localUri.Equals(networkUri) && _localUri.IsAncestorOf(networkUri))
            {
                // The local form is the text left after the routed URI's text prefix is cut off.
                String localPath = networkUri.ToString().Substring(_localUri.ToString().Length);
                return ObjectUri.Create(localPath);
            }
            return networkUri;
        }

        /// <summary>
        /// Converts the specified local <paramref name="localUri"/> to a network URI.
        /// </summary>
        public ObjectUri ToNetwork(ObjectUri localUri)
        {
            // A URI that is the routed URI or one of its ancestors is already in network form and
            // is left unchanged.
            if (localUri.Equals(_localUri) || localUri.IsAncestorOf(_localUri))
            {
                return localUri;
            }

            // the network URI is a combination of our local URI (the one we route over) and the final URI (local URI)
            return _localUri.Append(localUri.ToString());
        }
    }
}
