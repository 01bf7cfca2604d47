using System.Diagnostics;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Takes data messages from the own queue: acknowledges each to its sender and hands it to the
/// application once, even when the sender repeats it because an acknowledgement was lost. Runs on
/// the connector's worker thread.
/// </summary>
internal sealed class InboundMessageManager
{
    private const int RememberTime = 60000;

    private readonly Dictionary<(string Source, uint Id), Stopwatch> _received = new();

    public Action<string, byte[]> MqttMessage { get; set; }

    public Func<string> SourceName { get; set; }

    public Action<string, byte[]> AppMessage { get; set; }

    public void AddMessage(CloudMessage message)
    {
        MqttMessage?.Invoke(message.Source, CloudMessage.Create(CloudMessageType.Ack, SourceName(), message.Id).ToBytes());
        if (_received.TryAdd((message.Source, message.Id), Stopwatch.StartNew()))
        {
            AppMessage?.Invoke(message.Source, message.Data);
        }
    }

    public void Service()
    {
        foreach (var key in _received.Where(r => r.Value.ElapsedMilliseconds >= RememberTime).Select(r => r.Key).ToList())
        {
            _received.Remove(key);
        }
    }

    public void Clear()
    {
        _received.Clear();
    }
}
