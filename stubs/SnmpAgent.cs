// Stands in for the SNMP agent of the monitored computer's motherboard (the fan sensors that Fenrevel.RennoVex.HardwareMonitoring FanMonitor reads):
// an SNMP v1 agent on UDP answering GetRequests for the values it holds, as Gauge32, and noSuchName for others.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Lextm.SharpSnmpLib;

namespace Fenrevel.Stubs
{
    public sealed class SnmpAgent : IDisposable
    {
        private const byte Gauge32 = 0x42;
        private const int NoSuchName = 2;

        private readonly UdpClient _udp;
        private readonly ConcurrentDictionary<string, long> _values = new();

        public SnmpAgent(IPEndPoint endPoint)
        {
            _udp = new UdpClient(endPoint);
            _ = Task.Run(ServeAsync);
        }

        public IPEndPoint EndPoint => (IPEndPoint)_udp.Client.LocalEndPoint!;

        /// <summary>
        /// Sets the value answered for <paramref name="oid"/> (written like ".1.3.6.1...").
        /// </summary>
        public void Set(string oid, long value) => _values[new ObjectIdentifier(oid).ToString()] = value;

        public void Dispose() => _udp.Dispose();

        private async Task ServeAsync()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await _udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is ObjectDisposedException or SocketException)
                {
                    return;
                }

                try
                {
                    var request = Ber.DecodeMessage(received.Buffer);
                    if (request.PduType != Ber.GetRequest)
                        continue;

                    var missing = request.Variables.Select((v, i) => (v, i)).FirstOrDefault(x => !_values.ContainsKey(x.v.Id.ToString()));
                    var reply = missing.v != null
                        ? Ber.EncodeMessage(request.Version, request.Community, Ber.GetResponse, request.RequestId, NoSuchName, missing.i + 1, request.Variables)
                        : Ber.EncodeMessage(request.Version, request.Community, Ber.GetResponse, request.RequestId, 0, 0,
                            request.Variables.Select(v => new Variable(v.Id, new Integer(_values[v.Id.ToString()], Gauge32))).ToList());
                    await _udp.SendAsync(reply, received.RemoteEndPoint).ConfigureAwait(false);
                }
                catch (SnmpException)
                {
                    // Not an SNMP message: no reply, as an agent does.
                }
            }
        }
    }
}
