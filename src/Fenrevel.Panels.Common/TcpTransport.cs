/*
 * Wraps one TCP socket with event-driven receive and send, raising Connected, DataReceived,
 * Disconnected and ConnectionRefused. A transport is built either around an accepted socket, which
 * starts Connected, or around an endpoint to dial, which starts Connecting; Start then begins the
 * connect or the first receive. Outgoing bytes queue in _sendBuffer and go out one send at a time,
 * each completion removing what was sent and starting the next. The connect and every send share
 * one SocketAsyncEventArgs and one completion handler. All work and event raising happen under
 * _lock, so handlers run while it is held.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Fenrevel.Panels.Common
{
    public class TcpTransport : ITransport, IDisposable
    {
        private readonly object _lock = new object();
        public event EventHandler<TcpDataReceivedEventArgs> DataReceived;
        public event EventHandler<TcpConnectedEventArgs> Connected;
        public event EventHandler<TcpDisconnectedEventArgs> Disconnected;
        public event EventHandler<TcpDisconnectedEventArgs> ConnectionRefused;
        private bool _disposedValue = false;

        // Resuable Socket args - one used for receiving, and another for sending
        private readonly SocketAsyncEventArgs _socketReceiveAsyncEventArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// Also carries the outbound connect, whose completion arrives in SendAsyncOnCompleted.
        /// </summary>
        private readonly SocketAsyncEventArgs _socketSendAsyncEventArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// Only ever cleared in this class, so Length stays 0 and each receive writes at offset 0
        /// for up to 8192 bytes.
        /// </summary>
        private readonly MemoryBuffer _receiveBuffer = new MemoryBuffer();
        private readonly MemoryBuffer _sendBuffer = new MemoryBuffer();
        private bool _sendInProgress = false; // mutex on queue because SendAsync method can't be called multiple times
        private TcpTransportState _state;

        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// RemoteName comes from the endpoint stored at construction, while RemoteEndPoint asks the
        /// socket.
        /// </summary>
        public string RemoteName => _endPoint.ToString();
        public IPEndPoint RemoteEndPoint => _socket.RemoteEndPoint as IPEndPoint;

        #region Accept Socket
        // Inbound Connection - server accepted the connection at the TCP level.

        public TcpTransport(Socket socket, CancellationToken ct)
        {
            _socket = socket;
            // The accepted socket is already connected, so its peer address is known here.
            _endPoint = (IPEndPoint)socket.RemoteEndPoint;

            // Creates one SocketAsyncEventArgs object to use por receive/send asynchronous operations
            _socketReceiveAsyncEventArgs.Completed += ReceiveAsyncOnCompleted;
            _socketSendAsyncEventArgs.Completed += SendAsyncOnCompleted;

            State = TcpTransportState.Connected;
        }
        #endregion

        #region Out of box Socket
        // Outbound Connection - queue connection to destination endpoint, the port
        // is not bound until the CONNECT succeeds
        public TcpTransport(IPEndPoint endPoint, CancellationToken ct)
        {
            _endPoint = endPoint;
            // ConnectAsync reads the target from the send args.
            _socketSendAsyncEventArgs.RemoteEndPoint = endPoint;

            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socketReceiveAsyncEventArgs.Completed += ReceiveAsyncOnCompleted;

            _socketSendAsyncEventArgs.Completed += SendAsyncOnCompleted;

            State = TcpTransportState.Connecting;
        }
        #endregion

        #region ITransportConnection implementation

        /// <summary>
        /// Caller-owned value that this class never reads.
        /// </summary>
        public object Tag { get; set; }

        public TcpTransportState State
        {
            get => _state;
            private set
            {
                if (_state != value) _state = value;
            }
        }

        private readonly IPEndPoint _endPoint; // Used for Connect below to use IP/Port
        private readonly Socket _socket;

        public void Start()
        {
            lock (_lock)
            {
                switch (State)
                {
                    case TcpTransportState.Connecting:
                        // Connect to endpoint
                        _receiveBuffer.Clear();
                        _sendBuffer.Clear();

                        // Hold back sends until the connection completes
                        _sendInProgress = true;

                        // A connect that finishes at once raises no Completed event, so the
                        // handler is called directly. The handler clears _sendInProgress and
                        // flushes whatever Send queued in the meantime.
                        if (!_socket.ConnectAsync(_socketSendAsyncEventArgs))
                        {
                            // Connect completed synchronously, continue to Receive operations
                            SendAsyncOnCompleted(_socket, _socketSendAsyncEventArgs);
                        }

                        break;

                    // Accepted transports start receiving here; an outbound transport starts its
                    // first receive from SendAsyncOnCompleted instead.
                    case TcpTransportState.Connected:
                        // Set the transfer buffer size and to receive only the amount of data that was passed,
                        // immediately return from the receive
                        _socketReceiveAsyncEventArgs.SetBuffer(_receiveBuffer.Data, _receiveBuffer.Length, _receiveBuffer.Available);

                        // Setup next receive operation
                        if (!_socket.ReceiveAsync(_socketReceiveAsyncEventArgs))
                        {
                            // A receive that completed synchronously raises no Completed event, so
                            // the handler is called directly.
                            ReceiveAsyncOnCompleted(_socket, _socketReceiveAsyncEventArgs);
                        }
                        break;
                }
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                // Shutdown errors are ignored so that the state is always set and the socket
                // always closed.
                if (_socket.Connected)
                {
                    try
                    {
                        _socket.Shutdown(SocketShutdown.Both);
                    }
                    catch { }
                }

                // Stop itself raises no event.
                State = TcpTransportState.ClosedOrError;
                _socket.Close();
            }
        }

        public void Send(byte[] data)
        {
            lock (_lock)
            {
                // Data is queued even while a send is in flight or before the connection exists;
                // SendInternal sends it once it can.
                _sendBuffer.Add(data, data.Length);

                SendInternal();
            }
        }

        public void Send(string data)
        {
            lock (_lock)
            {
                // Strings go out as UTF-8 bytes with no length prefix or terminator.
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                _sendBuffer.Add(buffer, buffer.Length);

                SendInternal();
            }
        }
        #endregion

        #region Socket Asynch Operations
        private void SendAsyncOnCompleted(object sender, SocketAsyncEventArgs e)
        {
            lock (_lock)
            {
                // Cleared first so the SendInternal calls below can start the next send.
                _sendInProgress = false;

                int bytesSent = e.BytesTransferred;

                // A positive count means a send finished: those bytes are dropped from the front
                // and the rest is sent. Example: with 10000 bytes queued and 8192 sent, the
                // remaining 1808 move to the front and go next.
                if (bytesSent > 0)
                {
                    _sendBuffer.Remove(bytesSent);
                    SendInternal();
                }
                else
                {
                    // Zero bytes with a successful connect marks the end of the outbound connect:
                    // raise Connected, send what was queued while connecting, then start
                    // receiving.
                    if (e.LastOperation == SocketAsyncOperation.Connect && e.SocketError == SocketError.Success)
                    {
                        State = TcpTransportState.Connected;
                        Connected?.Invoke(this, new TcpConnectedEventArgs(this));

                        // Flush send buffer
                        SendInternal();

                        // Listen for data that will eventually be received
                        _socketReceiveAsyncEventArgs.SetBuffer(_receiveBuffer.Data, _receiveBuffer.Length, _receiveBuffer.Available);
                        if (!_socket.ReceiveAsync(_socketReceiveAsyncEventArgs))
                        {
                            ReceiveAsyncOnCompleted(_socket, _socketReceiveAsyncEventArgs);
                        }
                    }
                    else
                    {
                        // A refused connect is reported through ConnectionRefused; any other
                        // zero-byte completion, including a failed send, counts as a disconnect.
                        if (e.LastOperation == SocketAsyncOperation.Connect &&
                            e.SocketError == SocketError.ConnectionRefused)
                        {
                            State = TcpTransportState.ClosedOrError;
                            ConnectionRefused?.Invoke(this, new TcpDisconnectedEventArgs(this));
                        }
                        else
                        {
                            State = TcpTransportState.ClosedOrError;
                            Disconnected?.Invoke(this, new TcpDisconnectedEventArgs(this));
                        }
                    }
                }
            }
        }

        private void ReceiveAsyncOnCompleted(object sender, SocketAsyncEventArgs e)
        {
            lock (_lock)
            {
                int bytesReceived = e.BytesTransferred;
                // Zero bytes means the peer closed or the receive failed, so the transport is
                // marked closed.
                if (bytesReceived > 0)
                {
                    // Handlers get their own copy, because the next receive reuses the same
                    // buffer.
                    byte[] data = new byte[bytesReceived];
                    Array.Copy(_receiveBuffer.Data, data, bytesReceived);
                    DataReceived?.Invoke(this, new TcpDataReceivedEventArgs(this, data));
                    // A handler may have stopped the transport; in that case no further receive is
                    // started.
                    if (State != TcpTransportState.ClosedOrError)
                    {
                        _socketReceiveAsyncEventArgs.SetBuffer(_receiveBuffer.Data, _receiveBuffer.Length,
                            _receiveBuffer.Available);

                        if (!_socket.ReceiveAsync(_socketReceiveAsyncEventArgs))
                        {
                            ReceiveAsyncOnCompleted(_socket, _socketReceiveAsyncEventArgs);
                        }
                    }
                }
                else
                {
                    State = TcpTransportState.ClosedOrError;
                    Disconnected?.Invoke(this, new TcpDisconnectedEventArgs(this));
                }
            }
        }
        #endregion


        private void SendInternal()
        {
            // Only one send is in flight at a time. It always sends the whole queue from offset 0,
            // and nothing goes out once the transport is closed.
            if (_sendInProgress == false && _sendBuffer.Length > 0 && State != TcpTransportState.ClosedOrError)
            {
                _sendInProgress = true;
                _socketSendAsyncEventArgs.SetBuffer(_sendBuffer.Data, 0, _sendBuffer.Length);

                if (!_socket.SendAsync(_socketSendAsyncEventArgs))
                {
                    SendAsyncOnCompleted(_socket, _socketSendAsyncEventArgs);
                }
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposedValue) return;
            if (disposing)
            {
                // Marking the transport closed means later Send calls only queue data.
                State = TcpTransportState.ClosedOrError;

                _socketReceiveAsyncEventArgs?.Dispose();
                _socketSendAsyncEventArgs?.Dispose();
                _socket?.Dispose();
            }

            _disposedValue = true;
        }
        #endregion
    }
}
