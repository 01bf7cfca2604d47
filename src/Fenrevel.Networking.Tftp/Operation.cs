namespace Fenrevel.Networking.Tftp;

using Packets;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// One client transfer over its own UDP socket. The request goes to the server's port; the
/// server's first answer fixes the endpoint used for the rest of the transfer. The last packet
/// sent is repeated after each Timeout without an answer, Retries times, before the operation
/// fails.
/// </summary>
internal abstract class Operation : IOperation
{
    private readonly UdpClient _udp = new(new IPEndPoint(IPAddress.Any, 0));
    private readonly IPEndPoint _server;
    private readonly Stopwatch _timer = new();
    private readonly List<string> _log = new();
    private IPEndPoint _peer;
    private byte[] _lastSent;
    private int _retriesRemaining;
    private bool _started;

    protected Operation(string hostAndPort, string fileName)
    {
        var parts = hostAndPort.Split(':');
        var port = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : Common.DefaultTftpPort;
        if (!IPAddress.TryParse(parts[0], out var address))
        {
            address = Dns.GetHostAddresses(parts[0]).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        _server = new IPEndPoint(address, port);
        FileName = fileName;
    }

    public ushort FirstBlock { get; set; } = 1;

    public bool Complete { get; private set; }

    public bool Success { get; private set; }

    public int BytesTransferred { get; protected set; }

    public virtual byte[] Content => null;

    public string ErrorMessage { get; private set; }

    public int DiagnosticsRetriesUsed { get; private set; }

    public string[] DiagnosticsLog => _log.ToArray();

    public int Timeout { get; set; } = Common.Timeout;

    public int Retries { get; set; } = Common.Retries;

    protected string FileName { get; }

    public bool Execute(CancellationToken token = default)
    {
        while (!Complete && !token.IsCancellationRequested)
        {
            Service();
            if (!Complete)
            {
                _udp.Client.Poll(10000, SelectMode.SelectRead);
            }
        }

        return Success;
    }

    public void Service()
    {
        if (Complete)
        {
            return;
        }

        if (!_started)
        {
            _started = true;
            Send(CreateRequest());
        }

        while (!Complete && _udp.Available > 0)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            var data = _udp.Receive(ref from);
            if (!from.Address.Equals(_server.Address) || (_peer != null && !from.Equals(_peer)))
            {
                continue;
            }

            _peer ??= from;
            var packet = PacketSerializer.Deserialize(data, data.Length);
            _log.Add($"Received {packet.Opcode}");
            if (packet.Opcode == Opcode.Error)
            {
                Finish(false, packet.Error.Message);
            }
            else
            {
                Dispatch(packet);
            }
        }

        if (!Complete && _timer.ElapsedMilliseconds > Timeout)
        {
            if (_retriesRemaining-- > 0)
            {
                DiagnosticsRetriesUsed++;
                Transmit();
            }
            else
            {
                Finish(false, "Timed out waiting for the server");
            }
        }
    }

    public void Dispose() => _udp.Dispose();

    protected abstract Packet CreateRequest();

    protected abstract void Dispatch(InboundPacket packet);

    protected void Send(Packet packet)
    {
        _retriesRemaining = Retries;
        _lastSent = PacketSerializer.Serialize(packet);
        _log.Add($"Sent {packet.Opcode}");
        Transmit();
    }

    /// <summary>
    /// Sends the last packet again, as for a duplicate block whose acknowledgement was lost.
    /// </summary>
    protected void Transmit()
    {
        _udp.Send(_lastSent, _lastSent.Length, _peer ?? _server);
        _timer.Restart();
    }

    protected void Finish(bool success, string errorMessage = null)
    {
        Complete = true;
        Success = success;
        ErrorMessage = errorMessage;
        _log.Add(success ? "Complete" : $"Failed: {errorMessage}");
    }
}
