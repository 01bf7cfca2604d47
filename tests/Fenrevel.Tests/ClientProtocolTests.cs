using Fenrevel.Core.App;
using Fenrevel.RennoVex.ClientProtocol;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;
using Xunit;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

/// <summary>
/// The client listens on its fixed port 32002 and shares the routers' certificates, so it runs alone.
/// </summary>
[Collection(nameof(PanelTftpPortCollection))]
public class ClientProtocolTests
{
    [Fact]
    public async Task ClientConnectsToARouterOnThisMachineAndConfiguresItselfThenTheServerAndRemovesADevice()
    {
        var portA = FreePort();
        var (serverSide, _) = CallRecorder.For<ICommsInterface>();
        using var router = Started(ProductTypeId.Studio, () => new ClientComms(serverSide, ApplicationExit.DoNothing, false, true, false), c => c);
        router.SetServerConfiguration("/a", "dbA", string.Empty, string.Empty, string.Empty,
            new LocalAddressing { UriPrefix = "/a", Port = portA, DeviceName = "A" }, []);
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(90));
        using var client = Started(ProductTypeId.Client, () => new RennoVex.ClientProtocol.Client("/c", "C", false, false, false, ApplicationExit.DoNothing, null, cancel.Token), c => c.ClientComms);
        var connected = new TaskCompletionSource();
        client.Connected += (_, _) => connected.TrySetResult();
        var server = new ObjectConfiguration(ObjectUri.Create("/a"), portA, "A");

        await client.ConnectAsync([new ObjectUriEndPoint(ObjectUri.Create("/a"), ObjectTypeId.RennoVexServer, portA, "127.0.0.1")], [server]);
        await connected.Task.WaitAsync(TimeSpan.FromSeconds(30));

        var configuration = await client.GetLocalConfigurationAsync();
        Assert.True(configuration.IsSuccess);
        Assert.Contains(configuration.Body.Routes, r => r.Port == portA && r.IPOrNetBIOSName == "127.0.0.1");

        // The server is configured once its route comes up: its database version becomes the configuration's.
        await Until(() => client.GetVersionAsync(ObjectUri.Create("/a")).Result is { IsSuccess: true } reply && reply.Body.DBVersionInfo == server.Version,
            "the server's database version is the configuration's");

        // The router answers a device removal; the request completes with its answer.
        var removed = await client.RemoveDeviceAsync(ObjectUri.Create("/a/x"));
        Assert.True(removed.IsSuccess);
        Assert.Equal(CommandResponse.NoError, removed.Body);
        cancel.Cancel();
    }

    [Fact]
    public void ObjectTypesFallIntoTheSystemOrTheBacnetRangeByTheirTopByte()
    {
        Assert.True(ObjectTypeId.RennoVexServer.IsSystem());
        Assert.False(ObjectTypeId.RennoVexServer.IsBacnet());
        Assert.True(ObjectTypeId.BacnetNotificationClass.IsBacnet());
        Assert.False(ObjectTypeId.BacnetNotificationClass.IsSystem());
        Assert.False(ObjectTypeId.Afc50.IsSystem() || ObjectTypeId.Afc50.IsBacnet());
    }
}
