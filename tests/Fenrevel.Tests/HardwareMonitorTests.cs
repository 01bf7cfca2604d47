using System.Collections.Concurrent;
using System.Net;
using Fenrevel.RennoVex.Core.HardwareMonitoring;
using Fenrevel.RennoVex.HardwareMonitoring;
using Fenrevel.Stubs;
using Xunit;

namespace Fenrevel.Tests;

public class HardwareMonitorTests
{
    private static void WaitFor(ConcurrentQueue<string> events, string expected, int seconds)
    {
        SpinWait.SpinUntil(() => events.Contains(expected), TimeSpan.FromSeconds(seconds));
        Assert.Contains(expected, events);
    }

    [Fact]
    public void ReportsAnInputShortAFanUnder200AndALostBoard()
    {
        using var board = new HardwareMonitorBoard { Inputs = "0200", Output1 = true };
        using var agent = new SnmpAgent(new IPEndPoint(IPAddress.Loopback, 0));
        agent.Set(".1.3.6.1.4.1.10876.2.1.1.1.1.4.1", 2400);
        agent.Set(".1.3.6.1.4.1.10876.2.1.1.1.1.4.2", 199);
        agent.Set(".1.3.6.1.4.1.10876.2.1.1.1.1.4.3", 200);
        Environment.SetEnvironmentVariable("FenrevelHardwareMonitorPort", board.PortName);
        Environment.SetEnvironmentVariable("FenrevelFanMonitorEndPoint", agent.EndPoint.ToString());
        var host = new HardwareMonitorHost();
        var events = new ConcurrentQueue<string>();
        host.TroubleReceived += (_, e) => events.Enqueue($"{e.Condition}={e.IsOffnormal}");
        host.InputStateChanged += (_, e) => events.Enqueue($"In{e.InputId}={e.State},{e.IsOffnormal}");

        using (new HardwareMonitor(host, false))
        {
            WaitFor(events, "In2=Short,True", 10);
            WaitFor(events, "Fan2Trouble=True", 15);
            Assert.DoesNotContain("In1=Open,True", events);
            Assert.DoesNotContain("Fan1Trouble=True", events);
            Assert.DoesNotContain("Fan3Trouble=True", events);
            // A first supervision can time out on a loaded machine; the answering board must have cleared it.
            Assert.NotEqual("MonitorCommTrouble=True", events.LastOrDefault(e => e.StartsWith("MonitorCommTrouble")));

            events.Clear();
            board.Silent = true;
            WaitFor(events, "MonitorCommTrouble=True", 15);
            board.Silent = false;
            WaitFor(events, "MonitorCommTrouble=False", 15);
        }
    }

    [Fact]
    public void LimitedHardwareNeverPollsTheBoardsInputs()
    {
        using var board = new HardwareMonitorBoard { Inputs = "2222" };
        Environment.SetEnvironmentVariable("FenrevelHardwareMonitorPort", board.PortName);
        var host = new HardwareMonitorHost();
        var events = new ConcurrentQueue<string>();
        host.TroubleReceived += (_, e) => events.Enqueue($"{e.Condition}={e.IsOffnormal}");
        host.InputStateChanged += (_, e) => events.Enqueue($"In{e.InputId}={e.State},{e.IsOffnormal}");

        using (new HardwareMonitor(host, true))
        {
            Thread.Sleep(3000);
        }

        Assert.DoesNotContain(events, e => e.StartsWith("In"));
    }
}
