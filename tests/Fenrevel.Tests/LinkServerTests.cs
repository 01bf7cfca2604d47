using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Fenrevel.Core.App;
using Fenrevel.FenrevelServer;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.IntelliViewLinkService;
using Fenrevel.Licensing;
using Fenrevel.Licensing.Cryptography;
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.IpcClientComms;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.CloudConnector;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using MQTTnet.Server;
using Xunit;
using ServiceLink = Fenrevel.IntelliViewLinkService.IntelliViewLink;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

/// <summary>
/// Jobs 2 and 7: the link's routing server behind its licence check, built from config.xml as the
/// service builds it, against Fenrevel.Panels.Common's panel emulator and a cloud over MQTTnet's broker.
/// </summary>
[Collection(nameof(PanelTftpPortCollection))]
public sealed class LinkServerTests
{
    private const string Serial = "IPA40001234567";

    [Fact]
    public async Task ServerRoutesToTheConfiguredPanelAnswersStatusAndHandsPanelEventsToTheCloud()
    {
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(120));
        using var broker = await CloudTests.StartBroker();
        var cloud = new CloudTests.Handler();
        using var cloudSide = new CloudClient(cloud, ApplicationExit.DoNothing, CloudConnectorConfig.TelemetryQueueName());
        cloud.Client = cloudSide;
        cloudSide.Start();

        // The panel: Fenrevel.Panels.Common's emulator on 127.0.0.1.
        var panelPort = FreePort();
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().Options.NetBiosName = Serial;
        var (panelSide, panelCalls) = CallRecorder.For<IServerPanelConnection>((name, args) => name == nameof(IServerPanelConnection.OnLoginRequest) ? (LoginType)args[1] != LoginType.None : true);
        using var emulator = new TcpServer($"127.0.0.1:{panelPort}", panelSide, ApplicationExit.DoNothing, "2.10", panel) { SerialNumber = Serial };
        _ = emulator.Listen(cancel.Token);
        var tftpPort = FreePort(SocketType.Dgram);
        using var tftp = new PanelTftpHost(emulator, new IPEndPoint(IPAddress.Loopback, tftpPort));
        _ = tftp.Run(cancel.Token);
        Environment.SetEnvironmentVariable("FenrevelPanelTftpPort", tftpPort.ToString());

        // config.xml as the configuration app writes it.
        Directory.CreateDirectory(ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath);
        new ConfigurationXml().Write(new DataHolder
        {
            Config = { Name = "Site", UserName = LocalMachine.Encrypt("user@site", string.Empty), Password = LocalMachine.Encrypt("secret", string.Empty) },
            Items = { new PanelMappingPair { IP = "127.0.0.1", Port = (uint)panelPort, Address = Serial, UserId = PanelFixture.UserCode, Name = "Lab" } },
        });

        // Behind the licence check: the parts IntelliViewLink's constructor builds, its configuration
        // handler taken from an instance whose constructor (the check) never ran.
        MakeCertificate(Path.Combine(ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath, "settings.pfx"));
        using var server = new Server(ApplicationExit.DoNothing, ProductTypeId.IntelliViewLink, false, 1, true);
        var link = (ServiceLink)RuntimeHelpers.GetUninitializedObject(typeof(ServiceLink));
        typeof(ServiceLink).GetField("<Server>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(link, server);
        server.OnDescriptionLoaded = (Action<string, string>)Delegate.CreateDelegate(typeof(Action<string, string>), link, "OnDescriptionLoaded");
        var watcher = new ServerLicenseWatcher<IntelliViewLinkFeatures>(LicensedProducts.IntelliViewLink, IntelliViewLinkFeatures.Panels, IntelliViewLinkFeatures.Subscription);
        using var store = new DataStore(server)
        {
            OnLoad = (Action<DataHolder>)Delegate.CreateDelegate(typeof(Action<DataHolder>), link, "OnConfigChange"),
            LicenseWatcher = watcher,
        };
        watcher.OnUpdate = d => (store.LicenseData = d).HasLicense;
        store.PollFile();
        using var mailSlots = new MailSlots(store, server, true);
        typeof(ServiceLink).GetField("<MailSlot>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(link, mailSlots);
        server.Start();

        // The routing list reached the server and its panel route logged in to the emulator.
        await Until(() => Status(server).GetValueOrDefault(Serial), "panel route online");
        Assert.Equal(1, server.PanelCount);

        // The app's status request (Fenrevel.Link.Core IpcClient's) is answered with the panel's state.
        using var app = new IpcComClient(ProductTypeId.IntelliViewLink);
        var reply = new TaskCompletionSource<string>();
        var description = new TaskCompletionSource<string>();
        app.Message += m =>
        {
            if (m.Contains("method=\"Status\""))
            {
                reply.TrySetResult(m);
            }
            else if (m.Contains("method=\"DescriptionUpdate\""))
            {
                description.TrySetResult(m);
            }
        };
        await Until(() => { app.Write("<request method=\"Status\" />"); return reply.Task.Wait(200); }, "status reply");
        var devices = SystemStatusResponse.Parse(XDocument.Parse(reply.Task.Result)).ToList();
        var state = Assert.Single(devices[1].Statuses);
        Assert.Equal((Serial, "connectionTrouble", string.Empty), (state.Address, state.Key, state.Message));

        // The panel's database comes over TFTP; its name differs from config.xml's, so the app is
        // told the new description after its next status request.
        await Until(() => { app.Write("<request method=\"Status\" />"); return description.Task.Wait(200); }, "description update");
        var update = XDocument.Parse(description.Task.Result).Root;
        Assert.Equal((Serial, "Lab panel"), (update.Attribute("address")?.Value, update.Attribute("description")?.Value));

        // A panel event becomes a signal that the server hands to the cloud (its cloud link starts
        // 30 s after the credentials are set, then registers).
        await Until(() =>
        {
            cloudSide.Service();
            if (cloud.Login != default)
            {
                emulator.SendEvent(true, false, new PointAddress { PLinkType = PLinkDeviceType.SlcLoop, PLinkId = 1, PointId = 3, SubpointId = -1 },
                    (int)EventCategoryEnum.PointTrouble, 0, EventState.Trouble, PointFunction.Firedrill, 1, "LOBBY SMOKE OPEN");
            }

            return cloud.SignalName != null;
        }, "signal at the cloud", 1200);
        Assert.Equal(("user@site", "secret"), cloud.Login);
        Assert.Equal("Lobby Smoke Open", cloud.SignalName);
        Assert.StartsWith("/" + Serial + "/", cloud.SignalSource);

        // A command from the cloud reaches the panel, and the panel's answer goes back.
        cloudSide.SendCommandReset(cloud.Link, "/" + Serial);
        await Until(() => { cloudSide.Service(); return cloud.CommandSucceeded != null; }, "command response at the cloud");
        Assert.True(cloud.CommandSucceeded);
        Assert.True(panelCalls.Saw(nameof(IServerPanelConnection.OnFireResetRequest)));
        Environment.SetEnvironmentVariable("FenrevelPanelTftpPort", null);
        cancel.Cancel();
    }

    /// <summary>
    /// The service's Main: no arguments print the usage; -debug stops quietly at the licence check
    /// (the licence server stand-in refuses), before the console loop starts.
    /// </summary>
    [Fact]
    public void ServicePrintsItsUsageAndStopsQuietlyAtTheRefusedLicence()
    {
        var main = typeof(ServiceLink).Assembly.EntryPoint;
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            main.Invoke(null, [Array.Empty<string>()]);
            Assert.StartsWith("usage: Fenrevel.IntelliView.Link <options>", output.ToString());
            output.GetStringBuilder().Clear();
            main.Invoke(null, [new[] { "-debug" }]);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Equal(string.Empty, output.ToString());
    }

    private static Dictionary<string, bool> Status(Server server)
    {
        var status = new Dictionary<string, bool>();
        server.PanelStatus(status);
        return status;
    }

}
