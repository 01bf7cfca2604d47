using System.Net;
using System.Net.Sockets;
using Fenrevel.Core.App;
using Fenrevel.Licensing.Cryptography;
using Fenrevel.RennoVex.CloudConnector;
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using MQTTnet.Server;
using Xunit;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

/// <summary>
/// Job 8: a link's cloud connector against a CloudClient in the server role (the telemetry queue),
/// both over MQTTnet's own broker on 127.0.0.1.
/// </summary>
[Collection("IntelliView link data")]
public sealed class CloudTests
{
    /// <summary>
    /// MQTTnet's broker on 127.0.0.1, which the setting FenrevelCloudHostname points the connectors at.
    /// </summary>
    internal static async Task<MqttServer> StartBroker()
    {
        var port = FreePort();
        var broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
            .WithDefaultEndpoint().WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(port).Build());
        await broker.StartAsync();
        Environment.SetEnvironmentVariable("FenrevelCloudHostname", "127.0.0.1:" + port);
        CloudClient.ResetConfiguration(ProductTypeId.IntelliViewLink);
        return broker;
    }

    [Fact]
    public async Task ConnectorRegistersAndPublishesASignal()
    {
        using var broker = await StartBroker();

        var cloud = new Handler();
        using var server = new CloudClient(cloud, ApplicationExit.DoNothing, CloudConnectorConfig.TelemetryQueueName());
        cloud.Client = server;
        var link = new Handler();
        using var client = new CloudClient(link, ApplicationExit.DoNothing, LocalMachine.Encrypt("user@site", string.Empty),
            LocalMachine.Encrypt("secret", string.Empty), ProductTypeId.IntelliViewLink, 1, "Link");
        server.Start();
        client.Start();

        var time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var sent = false;
        for (var wait = DateTime.Now.AddSeconds(30); DateTime.Now < wait && cloud.SignalName == null; await Task.Delay(10))
        {
            server.Service();
            client.Service();
            if (link.Online && !sent)
            {
                client.SendSignal("/1234", 7, "Panel 1", 12, "Z1", "Fire zone 1", time, true, false, false);
                sent = true;
            }
        }

        Assert.Equal(("user@site", "secret"), cloud.Login);
        Assert.Equal("token-1", client.Token);
        Assert.Equal("Fire zone 1", cloud.SignalName);
        Assert.Equal(("/1234", "token-1"), (cloud.SignalSource, cloud.SignalToken));

        // A blob larger than one segment goes out in segments, each acknowledged, and arrives whole.
        var blob = Enumerable.Range(0, 600 * 1024).Select(i => (byte)(i * 7)).ToArray();
        client.SendBlobResponse(CloudConnectorConfig.TelemetryQueueName(), "/", blob, 42);
        for (var wait = DateTime.Now.AddSeconds(30); DateTime.Now < wait && cloud.Blob == null; await Task.Delay(10))
        {
            server.Service();
            client.Service();
        }

        Assert.Equal(blob, cloud.Blob);
        Assert.True(client.Online);
    }

    /// <summary>
    /// Records what reaches the cloud side and answers a registration as the cloud does.
    /// </summary>
    internal sealed class Handler : ICloudClient
    {
        public CloudClient Client { get; set; }
        public (string, string) Login { get; private set; }
        public string Link { get; private set; }
        public bool? CommandSucceeded { get; private set; }
        public string SignalName { get; private set; }
        public string SignalSource { get; private set; }
        public string SignalToken { get; private set; }
        public bool Online { get; private set; }
        public byte[] Blob { get; private set; }

        public void Registration(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message)
        {
            var request = message.Message.Registration.Request;
            Login = (request.UserName, request.Password);
            Link = source;
            Client.SendRegistrationResponse(source, message.Message.Tid, true, "token-1", string.Empty);
        }

        public void Signal(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message)
        {
            SignalName = message.Message.Signal.SignalName;
            SignalSource = message.Source();
            SignalToken = message.Message.Token;
        }

        public void OnlineChanged(bool state) => Online = state;

        public void Heartbeat(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void PanelDefinitions(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void SignalSetNormal(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void SignalClear(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void SignalCurrentStatusRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void SignalCurrentStatusStart(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void SignalCurrentStatusEnd(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void InformationRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void InformationResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) => CommandSucceeded = message.Message.Command.Response.Success != 0;
        public void CommandSilence(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandReset(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandDrill(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandDisable(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandActivate(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandAck(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void CommandBroadcastInformation(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void BlobRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void BlobRequestStatus(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void BlobAsyncVersionToken(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void BlobResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) => Blob = message.Message.Blob.Response.Data();
        public void BlobAck(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
        public void BlobCancelRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message) { }
    }
}
