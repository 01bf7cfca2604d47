using System.Xml.Linq;
using Fenrevel.Licensing;
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.IpcClientComms;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using Xunit;

namespace Fenrevel.Tests;

/// <summary>
/// Jobs 2, 19 and 20: the link service's IPC status answers and its licence watcher.
/// </summary>
public sealed class ServiceTests
{
    [Fact]
    public async Task IpcServerAnswersTheAppsStatusRequest()
    {
        using var server = new IpcServer(ProductTypeId.ModbusLink);
        server.SystemStatusRequestReceived += (_, request) =>
        {
            request.LinkAttributes.Add(Tuple.Create("connectionTrouble", "No cloud"));
            request.PanelStatus.Add(new DeviceStatus("1234", "connectionTrouble", true, "Unable to Communicate with Panel"));
        };
        server.Start();
        using var client = new IpcComClient(ProductTypeId.ModbusLink);
        var reply = new TaskCompletionSource<string>();
        client.Message += m => reply.TrySetResult(m);

        // The app asks for the status once a second until the service answers (Fenrevel.Link.Core IpcClient.RequestStatus).
        await TestData.Until(() => { client.Write("<request method=\"Status\" />"); return reply.Task.Wait(100); }, "status reply", 100);

        var devices = SystemStatusResponse.Parse(XDocument.Parse(await reply.Task)).ToList();
        var link = Assert.Single(devices[0].Statuses);
        Assert.Equal(("1", "connectionTrouble", "No cloud"), (link.Address, link.Key, link.Message));
        var panel = Assert.Single(devices[1].Statuses);
        Assert.Equal(("1234", "connectionTrouble", true, "Unable to Communicate with Panel"), (panel.Address, panel.Key, panel.IsTrouble, panel.Message));
    }

    [Fact]
    public async Task LicenseWatcherReportsTheLicenceGone()
    {
        var watcher = new ServerLicenseWatcher<IntelliViewLinkFeatures>(LicensedProducts.IntelliViewLink, IntelliViewLinkFeatures.Panels, IntelliViewLinkFeatures.Subscription);
        using var run = new CancellationTokenSource();
        ServerLicenseData data = null;
        watcher.OnUpdate = d =>
        {
            data = d;
            run.Cancel();
            return d.HasLicense;
        };

        await watcher.WatchAsync(run).WaitAsync(TimeSpan.FromSeconds(30));

        Assert.False(data.HasLicense);
        Assert.True(data.InvalidLicense);
        Assert.Equal(0, data.LicenseCount);
    }
}
