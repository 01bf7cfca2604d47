using System.Net;
using System.Net.Sockets;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.RennoVex.Core.PanelDiagnostics;
using Fenrevel.RennoVex.Panels;
using Xunit;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

/// <summary>
/// These tests point the process-wide panel TFTP port setting at their own emulator, so they run alone.
/// </summary>
[CollectionDefinition(nameof(PanelTftpPortCollection), DisableParallelization = true)]
public class PanelTftpPortCollection;

[Collection(nameof(PanelTftpPortCollection))]
public class DiagnosticsTests
{
    /// <summary>
    /// The host's side of the diagnostics (the link hands in its own): the signalling probe is the panel probe on the given port.
    /// </summary>
    private sealed class LinkDiagnostics : IDiagnostics
    {
        public bool IsServerRunningThisComputer() => false;

        public Task<ProbeState> CommunicationsProbe(string ipAddress, string userCode, int portNumber) =>
            new Probe(ApplicationExit.DoNothing, new IPEndPoint(IPAddress.Parse(ipAddress), portNumber), userCode).GetState(20000);

        public bool IsStudio => false;
        public Func<bool> IsServerClientThisComputer { get; set; } = () => false;
        public Func<string> GetServerClientIPAddress { get; set; } = () => string.Empty;
    }

    /// <summary>
    /// Runs the test with the panel emulator (signalling on a TCP port, its database over TFTP) on 127.0.0.1.
    /// </summary>
    private static async Task WithEmulator(Func<int, Task> test)
    {
        var tcpPort = FreePort();
        var tftpPort = FreePort(SocketType.Dgram);
        var (serverSide, _) = CallRecorder.For<IServerPanelConnection>((name, args) => name switch
        {
            nameof(IServerPanelConnection.OnLoginRequest) => (LoginType)args[1] != LoginType.None,
            _ => true,
        });
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(120));
        var panel = PanelFixture.Panel();
        panel.GetStruct<EthernetId>().PcConnectionPort = (ushort)tcpPort;
        using var emulator = new TcpServer($"127.0.0.1:{tcpPort}", serverSide, ApplicationExit.DoNothing, "2.10", panel);
        _ = emulator.Listen(cancel.Token);
        using var tftp = new PanelTftpHost(emulator, new IPEndPoint(IPAddress.Loopback, tftpPort));
        _ = tftp.Run(cancel.Token);
        Environment.SetEnvironmentVariable("FenrevelPanelTftpPort", tftpPort.ToString());
        try
        {
            await test(tcpPort);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FenrevelPanelTftpPort", null);
            cancel.Cancel();
        }
    }

    private static async Task<List<DiagnosticStepResult>> Run(PanelDiagnosticsWorkflow workflow)
    {
        var results = new List<DiagnosticStepResult>();
        for (var i = 0; i < workflow.StepCount; i++)
            results.Add(await workflow.GetStep(i).RunAsync());
        return results;
    }

    [Fact]
    public Task PanelDiagnosticsSucceedAgainstThePanelEmulatorAndFailOnAClosedPort() => WithEmulator(async port =>
    {
        var closed = FreePort();
        var results = new PanelDiagnosticResults();
        var closedResults = new PanelDiagnosticResults();

        // The panel connection makes its first attempt 15 s after it starts, so all run at once.
        var wrongCode = new LinkDiagnostics().CommunicationsProbe("127.0.0.1", "9999", port);
        var runs = await Task.WhenAll(
            Run(new PanelDiagnosticsWorkflow(new PanelDiagnosticSettings(new LinkDiagnostics(), "127.0.0.1", PanelFixture.UserCode, port, ""), results)),
            Run(new PanelDiagnosticsWorkflow(new PanelDiagnosticSettings(new LinkDiagnostics(), "127.0.0.1", PanelFixture.UserCode, closed, ""), closedResults)));
        var (steps, closedSteps) = (runs[0], runs[1]);

        Assert.Equal(5, steps.Count);
        Assert.Equal(DiagnosticStepResultSeverity.Success, steps[0].Severity); // ping
        Assert.NotEqual(DiagnosticStepResultSeverity.Failure, steps[1].Severity); // port 80: a panel need not serve its page
        Assert.Equal(DiagnosticStepResultSeverity.Success, steps[2].Severity); // TFTP database
        Assert.Equal(DiagnosticStepResultSeverity.Success, steps[3].Severity); // signalling
        Assert.Equal(DiagnosticStepResultSeverity.Success, steps[4].Severity); // summary
        Assert.Equal("Lab panel", results.TftpResult.Panel.GetStruct<SystemOptions>().PanelName);

        Assert.Equal(DiagnosticStepResultSeverity.Success, closedSteps[2].Severity);
        Assert.Equal(ProbeState.Refused, closedResults.ProbeResult);
        Assert.Equal(DiagnosticStepResultSeverity.Failure, closedSteps[3].Severity);
        Assert.Equal(DiagnosticStepResultSeverity.Failure, closedSteps[4].Severity);

        // a refused user code is a failed login (a warning), not a panel that cannot be used
        Assert.Equal(ProbeState.Inaccessible, await wrongCode);
    });

    [Fact]
    public Task PanelConfigurationIsRetrievedFromTheNetworkWithTheUserCodeOnly() => WithEmulator(async _ =>
    {
        var retriever = new PanelConfigurationRetriever();

        var configuration = await retriever.FromNetworkAsync(PanelFixture.UserCode, "127.0.0.1");

        Assert.Equal("Lab panel", configuration.GetStruct<SystemOptions>().PanelName);
        Assert.Null(await retriever.FromNetworkAsync("9999", "127.0.0.1"));
    });
}

public class PanelConfigurationDetailsTests
{
    [Fact]
    public void DetailsReportTheSettingsThatDoNotMatchThePanel()
    {
        var panel = PanelFixture.Panel();
        var user = panel.GetStruct<UserProfiles>().Profiles[0];

        Assert.NotEmpty(panel.GetUserCodeDetails(PanelFixture.UserCode)); // a PC-connect user, but not the supervised single user
        user.AccessFlags = UserProfileAccessFlags.PcConnectSupervised;
        Assert.Empty(panel.GetUserCodeDetails(PanelFixture.UserCode));
        Assert.NotEmpty(panel.GetUserCodeDetails("9999"));

        Assert.Empty(panel.GetPortNumberDetails(32000));
        Assert.Contains("32000", panel.GetPortNumberDetails(32002));

        Assert.Empty(panel.GetPanelSettingDetails());
        panel.GetStruct<EthernetId>().Options.Flags |= EthernetConfigurationFlags.DhcpEnabled;
        Assert.NotEmpty(panel.GetPanelSettingDetails());
    }
}
