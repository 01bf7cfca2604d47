namespace Fenrevel.Networking.Tftp;

using Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Hosts TFTP server sessions on one UDP socket: each client endpoint gets its own
/// TftpServerSession, fed with that endpoint's packets and serviced between them. A finished
/// session is dropped, so the endpoint's next request starts a new one. The session events are
/// raised through this host.
/// </summary>
public sealed class Server : IDisposable
{
    private readonly UdpClient _udp;
    private readonly Dictionary<IPEndPoint, TftpServerSession> _sessions = new();
    private readonly int _timeout;
    private readonly int _retries;

    public Server(IPEndPoint localEndPoint, int timeout = Common.Timeout, int retries = Common.Retries)
    {
        _udp = new UdpClient(localEndPoint);
        _timeout = timeout;
        _retries = retries;
    }

    public event EventHandler<TftpServerSessionGetRequestEventArgs> GetRequest;

    public event EventHandler<TftpServerSessionPutRequestEventArgs> PutRequest;

    public event EventHandler<TftpServerSessionPutCompleteEventArgs> PutComplete;

    public event EventHandler<string> Error;

    public IPEndPoint LocalEndPoint => (IPEndPoint)_udp.Client.LocalEndPoint;

    /// <summary>
    /// Serves until the token is cancelled.
    /// </summary>
    public Task Run(CancellationToken token) => Task.Run(
        () =>
        {
            while (!token.IsCancellationRequested)
            {
                if (_udp.Client.Poll(10000, SelectMode.SelectRead))
                {
                    Receive();
                }

                foreach (var session in _sessions.Values.ToList())
                {
                    session.Service();
                    if (session.IsComplete)
                    {
                        _sessions.Remove(session.IPEndPoint);
                    }
                }
            }
        },
        token);

    public void Dispose() => _udp.Dispose();

    private void Receive()
    {
        var from = new IPEndPoint(IPAddress.Any, 0);
        byte[] data;
        try
        {
            data = _udp.Receive(ref from);
        }
        catch (SocketException)
        {
            // an ICMP port-unreachable from a client that has gone away
            return;
        }

        if (!_sessions.TryGetValue(from, out var session))
        {
            session = new TftpServerSession(from, _timeout, _retries);
            session.SendData += (_, e) =>
            {
                try
                {
                    e.SendResult = _udp.Send(e.Data, e.Data.Length, e.IPEndPoint);
                }
                catch (SocketException)
                {
                    e.SendResult = -1;
                }
            };
            session.GetRequest += (_, e) => GetRequest?.Invoke(this, e);
            session.PutRequest += (_, e) => PutRequest?.Invoke(this, e);
            session.PutComplete += (_, e) => PutComplete?.Invoke(this, e);
            session.Error += (_, e) => Error?.Invoke(this, e);
            _sessions.Add(from, session);
        }

        session.Dispatch(PacketSerializer.Deserialize(data, data.Length));
    }
}
