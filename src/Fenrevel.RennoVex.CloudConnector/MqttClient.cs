using System.Buffers;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Util;
using MQTTnet;
using MQTTnet.Protocol;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// A payload taken from the own queue.
/// </summary>
public sealed class MessageArgs : ServiceQueueArgs
{
    public MessageArgs(byte[] data)
    {
        Data = data;
    }

    public byte[] Data { get; }
}

/// <summary>
/// The connector's link to the message broker (over MQTTnet): each queue is a topic, the client
/// id is the own queue's name and the client takes the messages of that topic. Messages arrive on
/// the broker's thread and are handed to <see cref="Message"/> from <see cref="Service"/>, on the
/// caller's thread.
/// </summary>
public sealed class MqttClient : IDisposable
{
    private const int SslPort = 8883;
    private const int PlainPort = 1883;

    private readonly IApplicationExit _exiter;
    private readonly bool _ssl;
    private readonly IMqttClient _client = new MqttClientFactory().CreateMqttClient();
    private readonly ServiceQueue _received = new();

    public MqttClient(IApplicationExit exiter, bool ssl)
    {
        _exiter = exiter;
        _ssl = ssl;
        _client.ApplicationMessageReceivedAsync += e =>
        {
            _received.Add(OnReceived, new MessageArgs(e.ApplicationMessage.Payload.ToArray()));
            return Task.CompletedTask;
        };
    }

    public Action<ServiceQueueArgs> Message { get; set; }

    /// <summary>
    /// Connects to <paramref name="host"/> ("host" or "host:port") and subscribes to the own
    /// queue; false when either fails.
    /// </summary>
    public async Task<bool> OpenAsync(string host, string clientId, string user, string password, CancellationToken cancel)
    {
        try
        {
            var port = _ssl ? SslPort : PlainPort;
            var colon = host.LastIndexOf(':');
            if (colon > 0 && int.TryParse(host[(colon + 1)..], out var hostPort))
            {
                port = hostPort;
                host = host[..colon];
            }

            var options = new MqttClientOptionsBuilder().WithTcpServer(host, port).WithClientId(clientId).WithCleanSession();
            if (!string.IsNullOrEmpty(user))
            {
                options.WithCredentials(user, password);
            }

            if (_ssl)
            {
                options.WithTlsOptions(o => o.UseTls());
            }

            var result = await _client.ConnectAsync(options.Build(), cancel);
            if (result.ResultCode != MqttClientConnectResultCode.Success)
            {
                return false;
            }

            await _client.SubscribeAsync(new MqttClientSubscribeOptionsBuilder().WithTopicFilter(clientId, MqttQualityOfServiceLevel.AtLeastOnce).Build(), cancel);
            return true;
        }
        catch (Exception e) when (e is MQTTnet.Exceptions.MqttCommunicationException or OperationCanceledException or System.Net.Sockets.SocketException)
        {
            return false;
        }
    }

    public async Task WriteAsync(string topic, byte[] data)
    {
        if (_client.IsConnected)
        {
            var message = new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(data)
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce).Build();
            try
            {
                await _client.PublishAsync(message);
            }
            catch (MQTTnet.Exceptions.MqttCommunicationException)
            {
                // A lost connection is seen by Good and the connector reconnects.
            }
        }
    }

    /// <summary>
    /// Hands on the received messages; true when there were any.
    /// </summary>
    public bool Service() => _received.Service();

    public bool Good() => _client.IsConnected;

    public void Dispose()
    {
        _client.Dispose();
    }

    private void OnReceived(ServiceQueueArgs args)
    {
        Message?.Invoke(args);
    }
}
