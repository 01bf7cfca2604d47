/*
 * Event arguments for transport events: each carries the ITransport that raised it, and the
 * data-received variant also carries the bytes read. The base constructor is protected, so only
 * the three subclasses are ever created.
 */
using System;

namespace Fenrevel.Panels.Common
{
    public class TcpEventArgs : EventArgs
    {
        protected TcpEventArgs(ITransport connection)
        {
            Connection = connection;
        }

        public ITransport Connection { get; }
    }

    public sealed class TcpConnectedEventArgs : TcpEventArgs
    {
        public TcpConnectedEventArgs(ITransport connection) : base(connection)
        {
        }
    }

    public sealed class TcpDisconnectedEventArgs : TcpEventArgs
    {
        public TcpDisconnectedEventArgs(ITransport connection) : base(connection)
        {
        }
    }

    public sealed class TcpDataReceivedEventArgs : TcpEventArgs
    {
        public TcpDataReceivedEventArgs(ITransport connection, byte[] data) : base(connection)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
