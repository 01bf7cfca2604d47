// Stands in for the called members of the Lextm.SharpSnmpLib package (not served by the package registry):
// SNMP v1 Get over UDP, with the messages BER-encoded as the protocol defines them (RFC 1157).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    public enum VersionCode
    {
        V1 = 0,
    }

    public class SnmpException : Exception
    {
        public SnmpException(string message) : base(message) { }
    }

    /// <summary>
    /// A value of an SNMP variable.
    /// </summary>
    public interface ISnmpData
    {
        byte TypeCode { get; }
        byte[] GetContent();
    }

    public sealed class ObjectIdentifier : ISnmpData
    {
        private readonly uint[] _ids;

        public ObjectIdentifier(string text)
        {
            _ids = text.Trim('.').Split('.').Select(uint.Parse).ToArray();
        }

        internal ObjectIdentifier(byte[] content)
        {
            var ids = new List<uint> { (uint)content[0] / 40, (uint)content[0] % 40 };
            uint value = 0;
            for (var i = 1; i < content.Length; i++)
            {
                value = (value << 7) | (uint)(content[i] & 0x7F);
                if ((content[i] & 0x80) == 0)
                {
                    ids.Add(value);
                    value = 0;
                }
            }

            _ids = ids.ToArray();
        }

        public byte TypeCode => 0x06;

        public byte[] GetContent()
        {
            var bytes = new List<byte> { (byte)(_ids[0] * 40 + _ids[1]) };
            foreach (var id in _ids.Skip(2))
            {
                var chunk = new Stack<byte>();
                var value = id;
                chunk.Push((byte)(value & 0x7F));
                while ((value >>= 7) > 0)
                    chunk.Push((byte)(0x80 | (value & 0x7F)));
                bytes.AddRange(chunk);
            }

            return bytes.ToArray();
        }

        public override string ToString() => "." + string.Join(".", _ids);

        public override bool Equals(object obj) => obj is ObjectIdentifier other && other._ids.SequenceEqual(_ids);

        public override int GetHashCode() => ToString().GetHashCode();
    }

    public sealed class OctetString : ISnmpData
    {
        private readonly byte[] _bytes;

        public OctetString(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        internal OctetString(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte TypeCode => 0x04;

        public byte[] GetContent() => _bytes;

        public override string ToString() => Encoding.UTF8.GetString(_bytes);
    }

    public sealed class Null : ISnmpData
    {
        public byte TypeCode => 0x05;

        public byte[] GetContent() => Array.Empty<byte>();

        public override string ToString() => "Null";
    }

    /// <summary>
    /// An INTEGER, or one of the application's unsigned numbers (Counter32, Gauge32, TimeTicks), by its type code.
    /// </summary>
    public sealed class Integer : ISnmpData
    {
        public Integer(long value, byte typeCode = 0x02)
        {
            Value = value;
            TypeCode = typeCode;
        }

        public long Value { get; }

        public byte TypeCode { get; }

        public byte[] GetContent()
        {
            var bytes = BitConverter.GetBytes(Value).Reverse().SkipWhile((b, i) => i < 7 && ((b == 0 && Value >= 0) || (b == 0xFF && Value < 0))).ToList();
            // Keep the sign bit right: a positive number whose top bit is set needs a leading zero.
            if (Value >= 0 && (bytes[0] & 0x80) != 0) bytes.Insert(0, 0);
            if (Value < 0 && (bytes[0] & 0x80) == 0) bytes.Insert(0, 0xFF);
            return bytes.ToArray();
        }

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An SNMP variable binding: an object identifier and its value.
    /// </summary>
    public sealed class Variable
    {
        public Variable(ObjectIdentifier id) : this(id, new Null()) { }

        public Variable(ObjectIdentifier id, ISnmpData data)
        {
            Id = id;
            Data = data;
        }

        public ObjectIdentifier Id { get; }

        public ISnmpData Data { get; }
    }

    /// <summary>
    /// BER encoding of SNMP v1 messages: SEQUENCE { version, community, PDU { request-id, error-status, error-index, SEQUENCE OF { SEQUENCE { oid, value } } } }.
    /// </summary>
    public static class Ber
    {
        public const byte GetRequest = 0xA0;
        public const byte GetResponse = 0xA2;

        public static byte[] EncodeMessage(VersionCode version, OctetString community, byte pduType, int requestId, int errorStatus, int errorIndex, IEnumerable<Variable> variables) =>
            Tlv(0x30,
                Tlv(new Integer((int)version)),
                Tlv(community),
                Tlv(pduType,
                    Tlv(new Integer(requestId)),
                    Tlv(new Integer(errorStatus)),
                    Tlv(new Integer(errorIndex)),
                    Tlv(0x30, variables.Select(v => Tlv(0x30, Tlv(v.Id), Tlv(v.Data))).ToArray())));

        public static (VersionCode Version, OctetString Community, byte PduType, int RequestId, int ErrorStatus, int ErrorIndex, IList<Variable> Variables) DecodeMessage(byte[] data)
        {
            try
            {
                var message = Children(Read(data, 0, 0x30).Content);
                var pdu = message[2];
                var fields = Children(pdu.Content);
                var variables = Children(fields[3].Content)
                    .Select(binding => Children(binding.Content))
                    .Select(pair => new Variable(new ObjectIdentifier(pair[0].Content), ToData(pair[1].Type, pair[1].Content)))
                    .ToList();

                return ((VersionCode)ToLong(message[0].Content), new OctetString(message[1].Content), pdu.Type,
                    (int)ToLong(fields[0].Content), (int)ToLong(fields[1].Content), (int)ToLong(fields[2].Content), variables);
            }
            catch (Exception e) when (e is IndexOutOfRangeException or ArgumentException or InvalidDataException)
            {
                throw new SnmpException("Malformed SNMP message.");
            }
        }

        private static ISnmpData ToData(byte type, byte[] content) => type switch
        {
            0x02 or 0x41 or 0x42 or 0x43 => new Integer(type == 0x02 ? ToLong(content) : (long)ToUnsigned(content), type),
            0x04 => new OctetString(content),
            0x06 => new ObjectIdentifier(content),
            _ => new Null(),
        };

        private static long ToLong(byte[] content) => content.Aggregate((long)(content.Length > 0 && (content[0] & 0x80) != 0 ? -1 : 0), (value, b) => (value << 8) | b);

        private static ulong ToUnsigned(byte[] content) => content.Aggregate(0UL, (value, b) => (value << 8) | b);

        private static byte[] Tlv(ISnmpData data) => Tlv(data.TypeCode, data.GetContent());

        private static byte[] Tlv(byte type, params byte[][] parts) => Tlv(type, parts.SelectMany(p => p).ToArray());

        private static byte[] Tlv(byte type, byte[] content)
        {
            var length = content.Length < 0x80
                ? new[] { (byte)content.Length }
                : new byte[] { 0x82, (byte)(content.Length >> 8), (byte)content.Length };
            return new[] { type }.Concat(length).Concat(content).ToArray();
        }

        private static (byte Type, byte[] Content, int Next) Read(byte[] data, int offset, byte? expected = null)
        {
            var type = data[offset];
            if (expected.HasValue && type != expected)
                throw new InvalidDataException();

            int length = data[offset + 1], start = offset + 2;
            if ((length & 0x80) != 0)
            {
                var count = length & 0x7F;
                length = 0;
                for (var i = 0; i < count; i++)
                    length = (length << 8) | data[start++];
            }

            return (type, data.AsSpan(start, length).ToArray(), start + length);
        }

        private static List<(byte Type, byte[] Content)> Children(byte[] content)
        {
            var children = new List<(byte, byte[])>();
            for (var offset = 0; offset < content.Length;)
            {
                var (type, child, next) = Read(content, offset);
                children.Add((type, child));
                offset = next;
            }

            return children;
        }
    }
}

namespace Lextm.SharpSnmpLib.Messaging
{
    /// <summary>
    /// No reply came within the timeout.
    /// </summary>
    public sealed class TimeoutException : SnmpException
    {
        public TimeoutException(string message) : base(message) { }
    }

    /// <summary>
    /// The agent answered with an error status.
    /// </summary>
    public sealed class ErrorException : SnmpException
    {
        public ErrorException(string message) : base(message) { }
    }

    public static class Messenger
    {
        private static int _requestId = Environment.TickCount & 0x7FFFFFFF;

        /// <summary>
        /// Sends a GetRequest for <paramref name="variables"/> and returns the variables of the GetResponse.
        /// </summary>
        public static IList<Variable> Get(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            var requestId = Interlocked.Increment(ref _requestId) & 0x7FFFFFFF;
            using var udp = new UdpClient(endpoint.AddressFamily);
            udp.Client.ReceiveTimeout = timeout;
            udp.Connect(endpoint);
            udp.Send(Ber.EncodeMessage(version, community, Ber.GetRequest, requestId, 0, 0, variables));

            var deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            while (true)
            {
                byte[] reply;
                try
                {
                    IPEndPoint from = null;
                    reply = udp.Receive(ref from);
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut)
                {
                    throw new TimeoutException($"No SNMP reply from {endpoint} within {timeout} ms.");
                }

                var response = Ber.DecodeMessage(reply);
                if (response.PduType == Ber.GetResponse && response.RequestId == requestId)
                {
                    if (response.ErrorStatus != 0)
                        throw new ErrorException($"SNMP error status {response.ErrorStatus} at index {response.ErrorIndex}.");
                    return response.Variables;
                }

                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException($"No SNMP reply from {endpoint} within {timeout} ms.");
            }
        }
    }
}
