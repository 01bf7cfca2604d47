using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Xunit;

using static Fenrevel.Tests.TestData;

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

[Collection(nameof(PanelTftpPortCollection))]
public class PanelConnectionTests
{
    [Fact]
    public async Task ClientLogsInCommandsReceivesEventsAndDownloadsTheEmulatorsDatabase()
    {
        var tcpPort = FreePort();
        var tftpPort = FreePort(SocketType.Dgram);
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
        emulator.SendEvent(true, false, new PointAddress { PLinkType = PLinkDeviceType.SlcLoop, PLinkId = 1, PointId = 4, SubpointId = -1 },
            (int)EventCategoryEnum.Fire, 0, EventState.Alarm, PointFunction.Firedrill, 1, "Stair smoke");
        await Until(() => client.Saw("OnEvent", a => ((Event)a[1]).Description == "Stair smoke"), "second event received");
        var sequences = client.Calls.Where(c => c.Name == "OnEvent").Select(c => int.Parse(((Event)c.Args[1]).Sequence)).ToList();
        Assert.Equal(Enumerable.Range(sequences.Min(), sequences.Count), sequences.Order());

        var database = await connection.LoadDb(PanelFixture.UserCode, PanelFixture.UserCode, false, cancel.Token);
        Assert.NotNull(database);
        Assert.Equal(PanelFixture.Write(panel), PanelFixture.Write(database));

        Assert.Null(await wrongCode.LoadDb("9999", "9999", false, cancel.Token));

        // the upload goes to the TFTP port, not the panel's TCP port
        var changed = PanelFixture.Panel();
        changed.GetStruct<Zone>().ZoneData[0].Name = "Changed";
        await connection.SaveDb(PanelFixture.UserCode, PanelFixture.UserCode, changed, cancel.Token, false);
        await Until(() => server.Saw("OnConfigurationChanged", a => ((PanelConfiguration)a[0]).GetStruct<Zone>().ZoneData[0].Name == "Changed"), "upload stored");
        cancel.Cancel();
    }

    [Fact]
    public void SendBufferKeepsTheUnsentRestAndTakesAChunkPastOneBlock()
    {
        var buffer = new MemoryBuffer();
        buffer.Add(new byte[] { 1, 2, 3, 4, 5, 6 }, 6);
        buffer.Remove(2);
        Assert.Equal(new byte[] { 3, 4, 5, 6 }, buffer.Data.Take(buffer.Length));

        var large = Enumerable.Range(0, 3 * MemoryBuffer.BlockSize).Select(i => (byte)i).ToArray();
        buffer.Add(large, large.Length);
        Assert.Equal(large, buffer.Data.Skip(4).Take(large.Length));
    }
}

public class EncryptedPanelConnectionTests
{
    // Without the zones: each 512-byte block inside the channel waits for its acknowledgement.
    private static PanelConfiguration Panel(string name)
    {
        var full = PanelFixture.Panel();
        var options = full.GetStruct<SystemOptions>();
        options.PanelName = name;
        options.RemoteAccessUsername = "remote";
        options.RemoteAccessPassword = "secret";
        return new PanelConfiguration(new IFlashRecord[] { full.GetStruct<SoftwareAndVersion>(), options, full.GetStruct<EthernetId>(), full.GetStruct<UserProfiles>() });
    }

    [Fact]
    public async Task EncryptedClientLogsInAndMovesTheDatabaseInsideTheTcpChannel()
    {
        var tcpPort = FreePort();
        var panel = Panel("Lab panel");
        var (serverSide, server) = CallRecorder.For<IServerPanelConnection>((name, args) =>
            name != nameof(IServerPanelConnection.OnLoginRequest) || (LoginType)args[1] != LoginType.None);
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(90));
        using var emulator = new TcpServer($"127.0.0.1:{tcpPort}", serverSide, ApplicationExit.DoNothing, "2.10", panel)
            { SerialNumber = "IPA40001234567", DownloadLoggedIn = true, DownloadEnabled = true };
        _ = emulator.Listen(cancel.Token);

        var (clientSide, client) = CallRecorder.For<IClientPanelConnection>();
        using var connection = new ClientConnection(clientSide, ApplicationExit.DoNothing, new IPEndPoint(IPAddress.Loopback, tcpPort), "remote", "secret",
            PanelFixture.UserCode, TestData.Root, encrypted: true, needsAck: true);
        await connection.Start(cancel.Token);
        await Until(() => client.Saw("OnLoginResponse", a => (bool)a[1]), "logged in over the encrypted channel");

        var database = await connection.LoadDb(PanelFixture.UserCode, PanelFixture.UserCode, false, cancel.Token);
        Assert.NotNull(database);
        Assert.Equal(PanelFixture.Write(panel), PanelFixture.Write(database));
        Assert.True(connection.Encrypted);

        // an upload of the panel's own records only, in two blocks
        var changed = Panel("Changed");
        changed.Remove(changed.GetStruct<UserProfiles>());
        var save = connection.SaveDb(PanelFixture.UserCode, PanelFixture.UserCode, changed, cancel.Token, false);
        var sawWriter = false;
        while (!save.IsCompleted)
        {
            sawWriter |= emulator.IsWritingConfiguration;
            await Task.Delay(10);
        }

        await save;
        Assert.True(sawWriter, "the upload held the emulator's configuration writer");
        await Until(() => server.Saw("OnConfigurationChanged", a => ((PanelConfiguration)a[0]).GetStruct<SystemOptions>().PanelName == "Changed"), "upload stored");
        Assert.False(emulator.IsWritingConfiguration);
        cancel.Cancel();
    }
}

public class ClientReconnectTests
{
    [Fact]
    public async Task AHeartbeatCheckBeforeTheLoginIsAnsweredClosesTheConnectionItReplaces()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        using var connection = new ClientConnection(CallRecorder.For<IClientPanelConnection>().Item1, ApplicationExit.DoNothing,
            (IPEndPoint)listener.LocalEndpoint, "", "", PanelFixture.UserCode, TestData.Root);
        await connection.Start(cancel.Token);
        using var first = await listener.AcceptSocketAsync(cancel.Token);

        // this listener never answers, so the check connects again
        connection.HeartbeatCheck();
        using var second = await listener.AcceptSocketAsync(cancel.Token);

        using var closed = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var buffer = new byte[4096];
        while (await first.ReceiveAsync(buffer, closed.Token) > 0)
        {
        }
        listener.Stop();
    }
}

public class PanelEmulatorFileTests
{
    [Theory]
    [InlineData("1234_1234.Fenrevel_login", "Login Successful\0IPA4000 V2.10\0#IPA40001234567\0")]
    [InlineData("9999_9999.Fenrevel_login", "Login Failed\0")]
    [InlineData("1234_1234.foo.txt", "Login Successful\0")]
    [InlineData("9999_9999.Fenrevel_cfg", "Login Failed\0")]
    public void LoginRepliesFollowTheUserCode(string name, string start)
    {
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().Options.NetBiosName = "IPA40001234567";
        using var emulator = new TcpServer("127.0.0.1:0", CallRecorder.For<IServerPanelConnection>().Item1, ApplicationExit.DoNothing, "2.10", panel) { SerialNumber = "IPA40001234567" };

        Assert.StartsWith(start, System.Text.Encoding.ASCII.GetString(emulator.TftpFileGetter(name, null).ToArray()));
        Assert.Null(emulator.TftpFileGetter("1234_1234.unknown", null));
    }
}

public class DiscoveryServiceTests
{
    [Fact]
    public void ListsTheChildrenOfTheLoadedConfiguration()
    {
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().Options.NetBiosName = "IPA40001234567";
        panel.GetStruct<Zone>().ZoneData[0].ZoneStyle = (ZoneStyle)1;
        foreach (var (address, name) in new[] { ((byte)1, "Lobby smoke"), ((byte)255, "Panel smoke") })
        {
            var loop = PanelFixture.Record<SlcLoop>(FlashDataType.SlcLoop);
            loop.DeviceHeader.DeviceType = PLinkDeviceType.SlcLoop;
            loop.DeviceHeader.Address = address;
            loop.Points[0].Name = name;
            loop.Points[0].Address = 1;
            loop.Points[0].Function = PadDevicePointFunction.AddressableDetectorPhoto;
            panel.Add(loop);
        }

        var discovery = new Fenrevel.Panels.Common.Discovery.DiscoveryService(panel);

        Assert.Equal("IPA40001234567", Assert.Single(discovery.GetChildren("/").Children).Address);
        Assert.Equal(new[] { "#SLCE-127", "#Zone", "SLCE-127 1" }, discovery.GetChildren("/IPA40001234567").Children.Select(c => c.Address).OrderBy(a => a, StringComparer.Ordinal));
        Assert.Equal("Lobby smoke", Assert.Single(discovery.GetChildren("/IPA40001234567/SLCE-127 1").Children).Name);
        Assert.Equal("Panel smoke", Assert.Single(discovery.GetChildren("/IPA40001234567/#SLCE-127").Children).Name);
        Assert.Empty(discovery.GetChildren("/IPA40001234567/SLCE-127 x").Children);
        Assert.Equal("Lobby", Assert.Single(discovery.GetChildren("/IPA40001234567/#Zone").Children).Name);
    }

    [Fact]
    public void TheLastListedZoneHasItsInformationAndAZoneWithoutSmokeControlOptionsHasNone()
    {
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().Options.NetBiosName = "IPA40001234567";
        var last = panel.GetStruct<Zone>().ZoneData[Zone.MaximumNumberOfZones - 1];
        (last.ZoneStyle, last.Name) = ((ZoneStyle)1, "Roof");
        var smokeControl = PanelFixture.Record<SmokeControl>(FlashDataType.SmokeControl);
        smokeControl.SmokeControlZoneOptions[0].ParentZone = 1;
        panel.Add(smokeControl);
        var discovery = new Fenrevel.Panels.Common.Discovery.DiscoveryService(panel);
        var lastAddress = Zone.MaximumNumberOfZones.ToString();

        Assert.Equal(lastAddress, discovery.GetChildren("/IPA40001234567/#Zone").Children.Last().Address);
        var information = discovery.GetInformation("/IPA40001234567/#Zone/" + lastAddress);
        Assert.Equal((Fenrevel.Panels.Common.Discovery.DiscoveryResultStatus.Success, "Roof"), (information.Result, information.Name));
        Assert.Same(smokeControl.SmokeControlZoneOptions[0], panel.GetSmokeControlOptions(1));
        Assert.Null(panel.GetSmokeControlOptions(2));
    }
}
