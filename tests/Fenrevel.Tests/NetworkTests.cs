using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Fenrevel.RennoVex.Network;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using Xunit;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

public class NetworkTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Two clients' routers, each set up through its own configuration message: B is given an
    /// active route "/a" to A's port on 127.0.0.1, connects over TLS and hand-shakes; requests to
    /// "/b/a" are routed through B onto that route and A answers them (version, object list); a
    /// request for a prefix A has no route for comes back as a routing state.
    /// </summary>
    [Fact]
    public void TwoRoutersConnectOverTlsAndRouteByUriPrefix()
    {
        var exiter = new Exiter();
        var a = new Recorder();
        var b = new Recorder();
        using var commsA = Start(a, exiter, studio: false);
        using var commsB = Start(b, exiter, studio: true);
        int portA = FreePort();
        commsA.SetServerConfiguration("/a", "dbA", string.Empty, string.Empty, string.Empty,
            new LocalAddressing { UriPrefix = "/a", Port = portA, DeviceName = "A" }, []);
        commsB.SetServerConfiguration("/b", "dbB", string.Empty, string.Empty, string.Empty,
            new LocalAddressing { UriPrefix = "/b", Port = FreePort(), DeviceName = "B" },
            [new RouteInfo { Type = ObjectTypeId.RennoVexServer, IPOrNetBIOSName = "127.0.0.1", Port = portA, UriPrefix = "/a" }]);

        // Until the link is up, B answers a request for an unknown route itself.
        var version = WaitFor(b.Versions, () => commsB.RequestVersion("/b/a"), v => v.Info.DBVersionInfo == "dbA");

        Assert.Equal((uint)VersionInfoMajor, version.Info.Major);
        Assert.Contains(b.Seen, s => s.State == RoutingState.DeviceConnection && s.Source == "/b/a");
        // A lists its own routes, among them the passive one that B's connection made.
        var list = WaitFor(b.ObjectLists, () => commsB.RequestObjectList("/b/a"), l => true).Data;
        Assert.False(list.Error);
        Assert.Contains(list.ObjectList, o => o.URI == "/b" && o.Type == ObjectTypeId.RennoVexServer);
        var tid = commsB.RequestVersion("/b/a/zzz");
        var unknown = WaitFor(b.States, () => 0u, s => s.Tid == tid);
        Assert.Equal(RoutingState.NoResponseReceived, unknown.State);
        Assert.Equal(0, exiter.Exits);
    }

    /// <summary>
    /// A route coming online is broadcast as RT_ROUTE_CAME_ONLINE (a device connection for the
    /// client), going offline as RT_ROUTE_WENT_OFFLINE (no response).
    /// </summary>
    [Fact]
    public void RouterReportsAnInterfaceUpAndDown()
    {
        var exiter = new Exiter();
        var b = new Recorder();
        using var commsB = Start(b, exiter, studio: true);
        commsB.SetServerConfiguration("/b", "dbB2", string.Empty, string.Empty, string.Empty,
            new LocalAddressing { UriPrefix = "/b", Port = FreePort(), DeviceName = "B" },
            [new RouteInfo { Type = ObjectTypeId.RennoVexServer, IPOrNetBIOSName = "127.0.0.1", Port = FreePort(), UriPrefix = "/a" }]);
        var router = (Router)Field(Field(commsB, "_client"), "_router");
        SpinWait.SpinUntil(() => router.RoutingTable.ContainsKey("/a"), Wait);

        router.RoutingOnline(router.RoutingTable["/a"], true);
        Assert.Equal(RoutingState.DeviceConnection, WaitFor(b.States, () => 0u, s => s.Source == "/b/a").State);
        router.RoutingOnline(router.RoutingTable["/a"], false);
        Assert.Equal(RoutingState.NoResponseReceived, WaitFor(b.States, () => 0u, s => s.Source == "/b/a").State);
    }

    private static readonly int VersionInfoMajor = (Assembly.GetEntryAssembly() ?? typeof(ClientComms).Assembly).GetName().Version.Major;

    private static ClientComms Start(Recorder recorder, Exiter exiter, bool studio) =>
        Started(studio ? ProductTypeId.Studio : ProductTypeId.Client, () => new ClientComms(recorder, exiter, false, studio, false), c => c);

    /// <summary>
    /// Sends with send() once a second until an item matching the condition arrives.
    /// </summary>
    private static T WaitFor<T>(BlockingCollection<T> items, Func<uint> send, Func<T, bool> condition)
    {
        var sw = Stopwatch.StartNew();
        while (sw.Elapsed < Wait)
        {
            send();
            var until = sw.Elapsed + TimeSpan.FromSeconds(1);
            while (sw.Elapsed < until && items.TryTake(out var item, 100))
            {
                if (condition(item))
                {
                    return item;
                }
            }
        }

        throw new TimeoutException();
    }


    private sealed class Exiter : IApplicationExit
    {
        public int Exits;
        public event EventHandler Cleanup { add { } remove { } }
        public void Exit() => Interlocked.Increment(ref Exits);
    }

    private sealed class Recorder : ICommsInterface
    {
        public BlockingCollection<(uint Tid, VersionInfo Info)> Versions { get; } = new();
        public BlockingCollection<(uint Tid, RoutingState State, string Source)> States { get; } = new();
        public List<(uint Tid, RoutingState State, string Source)> Seen { get; } = new();

        public void OnVersionInfo(uint tid, VersionInfo version) => Versions.Add((tid, version));
        public void OnRoutingState(uint tid, RoutingState state, string source)
        {
            lock (Seen)
            {
                Seen.Add((tid, state, source));
            }

            States.Add((tid, state, source));
        }
        public void OnSignalUpdate(Signal s) { }
        public void OnSignalDelete(Signal s) { }
        public void OnDatabaseImportCommand(string source) { }
        public void OnClientInformationRequest(ClientInformation data) { }
        public bool OnSpecialBlobRequest(string path, out byte[] data) { data = null; return false; }
        public void OnConfigurationResponse(uint tid) { }
        public void OnAudioConfigurationResponse(uint tid) { }
        public void OnCommandResponse(uint tid, CommandResponse response) { }
        public void OnAddRemoveNotifyDone(uint tid, bool success) { }
        public void OnChangeInformationDone(uint tid, bool success) { }
        public void OnBlobResponse(uint tid, bool success, byte[] data) { }
        public void OnInformation(uint tid, Information data, string sourceRoute) { }
        public void OnMultipleInformation(uint tid, MultipleInformation data, string sourceRoute) { }
        public void OnClientInformation(uint tid, ClientInformation data) { }
        public BlockingCollection<(uint Tid, ObjectListData Data)> ObjectLists { get; } = new();
        public void OnObjectListData(uint tid, ObjectListData data) => ObjectLists.Add((tid, data));
        public void OnAsyncRemoteData(uint tid, RemoteLcdData data) { }
        public void OnConfigurationResponse(uint tid, LocalAddressing addressing, RouteInfo[] routes) { }
        public void OnAudioConfigurationResponse(uint tid, int sipPort, SipInfo[] sipNames) { }
        public void OnMaintenanceResponse(uint tid, MaintenanceResponseStruct.MaintenanceResponseTypeEnum response) { }
        public void OnSignalResponse(SignalResponseStruct.SignalResponseEnum response, SignalResponseStruct.SignalResponseScopeEnum scope, string source) { }
    }
}
