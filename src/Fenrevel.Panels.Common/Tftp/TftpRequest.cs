/*
 * An immutable TFTP request (endpoint, credentials, source, destination and file name) bundled
 * with a callback that receives the reply bytes.
 */
using System;
using System.Net;

namespace Fenrevel.Panels.Common.Tftp
{
    public sealed class TftpRequest
    {
        private readonly Action<TftpRequest, byte[]> _response;

        public TftpRequest(Action<TftpRequest, byte[]> response, IPEndPoint ep, string user,
            string password, string source, string dest, string filename)
        {
            EndPoint = ep;
            User = user;
            Password = password;
            Source = source;
            Dest = dest;
            Filename = filename;
            _response = response;
        }

        public IPEndPoint EndPoint { get; }

        public string User { get; }

        public string Password { get; }

        public string Source { get; }

        public string Dest { get; }

        public string Filename { get; }

        /// <summary>
        /// Forwards to the constructor's callback and does nothing if that callback is null. The
        /// request passed in need not be this instance.
        /// </summary>
        public void Response(TftpRequest request, byte[] data) => _response?.Invoke(request, data);
    }
}
