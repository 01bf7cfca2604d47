using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Xunit;

namespace Fenrevel.Tests;

/// <summary>Records the calls of a callback interface that the host hands in, answering from a function.</summary>
public class CallRecorder : DispatchProxy
{
    public ConcurrentQueue<(string Name, object[] Args)> Calls { get; } = new();

    public Func<string, object[], object> Answer { get; set; } = (_, _) => null;

    public static (T, CallRecorder) For<T>(Func<string, object[], object> answer = null)
    {
        var proxy = Create<T, CallRecorder>();
        var recorder = (CallRecorder)(object)proxy;
        recorder.Answer = answer ?? recorder.Answer;
        return (proxy, recorder);
    }

    public bool Saw(string name, Func<object[], bool> match = null) => Calls.Any(c => c.Name == name && (match?.Invoke(c.Args) ?? true));

    protected override object Invoke(MethodInfo method, object[] args)
    {
        Calls.Enqueue((method.Name, args));
        var result = Answer(method.Name, args);
        return result ?? (method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
    }
}

public class PanelConnectionTests
{
    private static int FreePort(SocketType type, ProtocolType protocol)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, type, protocol);
        socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)socket.LocalEndPoint).Port;
    }

    private static async Task Until(Func<bool> condition, string what)
    {
        for (var i = 0; i < 600 && !condition(); i++)
        {
            await Task.Delay(50);
        }

        Assert.True(condition(), what);
    }

    [Fact]
    public async Task ClientLogsInCommandsReceivesEventsAndDownloadsTheEmulatorsDatabase()
    {
        var tcpPort = FreePort(SocketType.Stream, ProtocolType.Tcp);
        var tftpPort = FreePort(SocketType.Dgram, ProtocolType.Udp);
        Environment.SetEnvironmentVariable("FenrevelPanelTftpPort", tftpPort.ToString());
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().Options.NetBiosName = "IPA40001234567";
        var (serverSide, server) = CallRecorder.For<IServerPanelConnection>((name, args) => name switch
        {
            nameof(IServerPanelConnection.OnLoginRequest) => (LoginType)args[1] != LoginType.None,
            nameof(IServerPanelConnection.OnSilenceRequest) => false,
            _ => true,
        });
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        using var emulator = new TcpServer($"127.0.0.1:{tcpPort}", serverSide, ApplicationExit.DoNothing, "2.10", panel) { SerialNumber = "IPA40001234567" };
        _ = emulator.Listen(cancel.Token);
        using var tftp = new PanelTftpHost(emulator, new IPEndPoint(IPAddress.Loopback, tftpPort));
        _ = tftp.Run(cancel.Token);

        var endPoint = new IPEndPoint(IPAddress.Loopback, tcpPort);
        var (clientSide, client) = CallRecorder.For<IClientPanelConnection>();
        var (refusedSide, refused) = CallRecorder.For<IClientPanelConnection>();
        using var connection = new ClientConnection(clientSide, ApplicationExit.DoNothing, endPoint, "", "", PanelFixture.UserCode, TestData.Root);
        using var wrongCode = new ClientConnection(refusedSide, ApplicationExit.DoNothing, endPoint, "", "", "9999", TestData.Root);
        await Task.WhenAll(connection.Start(cancel.Token), wrongCode.Start(cancel.Token));

        await Until(() => client.Saw("OnLoginResponse", a => (bool)a[1]), "logged in with the user code");
        await Until(() => refused.Saw("OnLoginResponse", a => !(bool)a[1]), "wrong code refused");
        Assert.False(refused.Saw("OnLoginResponse", a => (bool)a[1]));
        Assert.True(server.Saw("OnLoginRequest", a => (string)a[0] == PanelFixture.UserCode && (LoginType)a[1] == LoginType.Unsupervised));

        connection.Command(Command.Drill, 7);
        connection.Command(Command.Silence, 8);
        await Until(() => client.Saw("OnCmdResponse", a => (uint)a[1] == 7) && client.Saw("OnCmdResponse", a => (uint)a[1] == 8), "command responses");
        Assert.True(server.Saw("OnDrillRequest"));
        Assert.True(client.Saw("OnCmdResponse", a => (uint)a[1] == 7 && (uint)a[2] == 0 && (string)a[3] == "Success"));
        Assert.True(client.Saw("OnCmdResponse", a => (uint)a[1] == 8 && (uint)a[2] != 0 && (string)a[3] == "Fail"));

        emulator.SendEvent(true, false, new PointAddress { PLinkType = PLinkDeviceType.SlcLoop, PLinkId = 1, PointId = 3, SubpointId = -1 },
            (int)EventCategoryEnum.Fire, 0, EventState.Alarm, PointFunction.Firedrill, 1, "Lobby smoke");
        await Until(() => client.Saw("OnEvent", a => ((Event)a[1]).Description == "Lobby smoke"), "event received");

        var database = await connection.LoadDb(PanelFixture.UserCode, PanelFixture.UserCode, false, cancel.Token);
        Assert.NotNull(database);
        Assert.Equal(PanelFixture.Write(panel), PanelFixture.Write(database));

        Assert.Null(await wrongCode.LoadDb("9999", "9999", false, cancel.Token));
        cancel.Cancel();
    }
}
