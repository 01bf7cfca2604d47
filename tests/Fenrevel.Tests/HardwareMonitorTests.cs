using System.Collections.Concurrent;
using System.Net;
using Fenrevel.RennoVex.HardwareMonitoring;
using Fenrevel.Stubs;
using Xunit;

namespace Fenrevel.Tests;

public class HardwareMonitorTests
{
    private sealed class Recorder : IHardwareMonitorInterface
    {
        public ConcurrentQueue<string> Events { get; } = new();
        public void OnTrouble(TroubleCondition type, bool state) => Events.Enqueue($"{type}={state}");
        public void OnInputStateChange(int id, InputState state, bool isOffnormal) => Events.Enqueue($"In{id}={state},{isOffnormal}");
        public void OnOutputStateChange(int id, bool state) => Events.Enqueue($"Out{id}={state}");
    }

    private static void WaitFor(Recorder recorder, string expected, int seconds)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!recorder.Events.Contains(expected) && DateTime.UtcNow < until)
            Thread.Sleep(50);
        Assert.Contains(expected, recorder.Events);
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
        var recorder = new Recorder();

        using (new HardwareMonitor(recorder, false))
        {
            WaitFor(recorder, "In2=Short,True", 10);
            WaitFor(recorder, "Out1=True", 1);
            WaitFor(recorder, "Fan2Trouble=True", 15);
            Assert.DoesNotContain("In1=Open,True", recorder.Events);
            Assert.DoesNotContain("Fan1Trouble=True", recorder.Events);
            Assert.DoesNotContain("Fan3Trouble=True", recorder.Events);
            Assert.DoesNotContain("MonitorCommTrouble=True", recorder.Events);

            board.Silent = true;
            WaitFor(recorder, "MonitorCommTrouble=True", 15);
        }
    }
}
