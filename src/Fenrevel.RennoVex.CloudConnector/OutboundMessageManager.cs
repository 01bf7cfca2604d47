using System.Diagnostics;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Sends data messages to other queues and waits for each one's acknowledgement: a message not
/// acknowledged within <see cref="AckTimeout"/> is sent again, up to <see cref="MaxTries"/> times,
/// then reported failed. Runs on the connector's worker thread.
/// </summary>
internal sealed class OutboundMessageManager
{
    private const int AckTimeout = 5000;
    private const int MaxTries = 3;

    private readonly Dictionary<uint, Pending> _pending = new();
    private uint _nextId = (uint)Random.Shared.Next();

    public Action<string, byte[]> MqttMessage { get; set; }

    public Func<string> SourceName { get; set; }

    public Action<string> MessageFail { get; set; }

    public Action<string> MessageSuccess { get; set; }

    public void Send(string destination, byte[] data)
    {
        var message = CloudMessage.Create(CloudMessageType.Data, SourceName(), ++_nextId, data).ToBytes();
        var pending = new Pending(destination, message);
        _pending[_nextId] = pending;
        Transmit(pending);
    }

    public void Ack(CloudMessage message)
    {
        if (_pending.TryGetValue(message.Id, out var pending) && pending.Destination == message.Source)
        {
            _pending.Remove(message.Id);
            MessageSuccess?.Invoke(pending.Destination);
        }
    }

    public void Service()
    {
        foreach (var pair in _pending.Where(p => p.Value.Sent.ElapsedMilliseconds >= AckTimeout).ToList())
        {
            if (pair.Value.Tries < MaxTries)
            {
                Transmit(pair.Value);
            }
            else
            {
                _pending.Remove(pair.Key);
                MessageFail?.Invoke(pair.Value.Destination);
            }
        }
    }

    public void Clear()
    {
        _pending.Clear();
    }

    private void Transmit(Pending pending)
    {
        pending.Tries++;
        pending.Sent.Restart();
        MqttMessage?.Invoke(pending.Destination, pending.Message);
    }

    private sealed class Pending(string destination, byte[] message)
    {
        public string Destination { get; } = destination;

        public byte[] Message { get; } = message;

        public Stopwatch Sent { get; } = new();

        public int Tries { get; set; }
    }
}
