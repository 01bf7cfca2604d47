using System.Diagnostics;
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Splits a closed message that is too large for one transfer into message segments, each with
/// its own tid, and joins the segments a sender sent back into the whole message bytes.
/// </summary>
internal sealed class MessageSegmenter
{
    private const int SegmentSize = 256 * 1024;
    private const int AssemblyTimeout = 60000;

    private readonly Dictionary<string, Assembly> _assemblies = new();

    /// <summary>
    /// The message itself when it fits one segment, else its segments in order.
    /// </summary>
    public static IEnumerable<TransmitBuffer<ProtocolMessage, RoutingInfo>> Segment(TransmitBuffer<ProtocolMessage, RoutingInfo> message, Func<uint> nextTid)
    {
        if (!message.Buffer.Get(out var data) || data.Length <= SegmentSize)
        {
            yield return message;
            yield break;
        }

        for (var offset = 0; offset < data.Length; offset += SegmentSize)
        {
            var size = Math.Min(SegmentSize, data.Length - offset);
            var segment = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageSegmentStruct.MessageEnum, nextTid());
            var body = segment.Message.MessageSegment;
            body.SegmentSize = (uint)size;
            body.Offset = (uint)offset;
            body.TotalLength = (uint)data.Length;
            body.DataCreate(size);
            Array.Copy(data, offset, body.Data(), 0, size);
            segment.Source = message.Source;
            segment.Dest = message.Dest;
            segment.Close();
            yield return segment;
        }
    }

    /// <summary>
    /// Takes one segment from <paramref name="source"/>; returns the whole message once its last
    /// segment is in, else null. A segment that does not continue the sender's message drops it.
    /// </summary>
    public byte[] Received(string source, ProtocolMessage message)
    {
        var segment = message.MessageSegment;
        if (segment == null)
        {
            return null;
        }

        if (segment.Offset == 0)
        {
            _assemblies[source] = new Assembly(new byte[segment.TotalLength]);
        }

        if (!_assemblies.TryGetValue(source, out var assembly) || assembly.Data.Length != segment.TotalLength || assembly.Received != segment.Offset)
        {
            _assemblies.Remove(source);
            return null;
        }

        var length = Math.Min(segment.DataLength(), assembly.Data.Length - (int)segment.Offset);
        Array.Copy(segment.Data(), 0, assembly.Data, segment.Offset, length);
        assembly.Received += (uint)length;
        assembly.Time.Restart();
        if (assembly.Received < assembly.Data.Length)
        {
            return null;
        }

        _assemblies.Remove(source);
        return assembly.Data;
    }

    /// <summary>
    /// Drops messages whose next segment has not come for a minute.
    /// </summary>
    public void Service()
    {
        foreach (var source in _assemblies.Where(a => a.Value.Time.ElapsedMilliseconds >= AssemblyTimeout).Select(a => a.Key).ToList())
        {
            _assemblies.Remove(source);
        }
    }

    private sealed class Assembly(byte[] data)
    {
        public byte[] Data { get; } = data;

        public uint Received { get; set; }

        public Stopwatch Time { get; } = Stopwatch.StartNew();
    }
}
