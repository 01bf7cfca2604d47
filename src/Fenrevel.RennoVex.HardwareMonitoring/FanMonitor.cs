/*
 * Polls an SNMP agent on a repeating timer for three values and turns each one into a fan trouble
 * flag, exposed as public properties. On each tick, WorkerRoutine fetches all three values in one
 * SNMP v1 Get and sets the fan flags from the readings. It also counts consecutive failed requests
 * to raise CommunicationTrouble. Dispose sets a stopping flag so that a tick already running does
 * not restart the timer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Timers;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// SNMP monitor for fan/heater status.
/// </summary>
internal sealed class FanMonitor : IDisposable
{
    /// <summary>
    /// Milliseconds between SNMP messages.
    /// </summary>
    private static readonly TimeSpan _readTimeout = TimeSpan.FromSeconds(7);

    /// <summary>
    /// Milliseconds before SNMP message is overdue.
    /// </summary>
    private static readonly TimeSpan _snmpTimeout = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Number of times offline before determining monitor has experienced a communication trouble.
    /// </summary>
    private const int SnmpMaxFailCount = 4;

    /// <summary>
    /// SNMP Object IDs for Fan stuff of interest.
    /// </summary>
    private static readonly List<Variable> _objectIds =
    [
        new Variable(new ObjectIdentifier(".1.3.6.1.4.1.10876.2.1.1.1.1.4.1")),
        new Variable(new ObjectIdentifier(".1.3.6.1.4.1.10876.2.1.1.1.1.4.2")),
        new Variable(new ObjectIdentifier(".1.3.6.1.4.1.10876.2.1.1.1.1.4.3")),
    ];

    /// <summary>
    /// Checked at the end of each tick; once Dispose sets it, the timer is never restarted.
    /// </summary>
    private bool _stopping;
    /// <summary>
    /// Counts consecutive failed requests; any successful Get resets it to zero and clears
    /// CommunicationTrouble.
    /// </summary>
    private int _failCount;

    /// <summary>
    /// Start hardware monitoring.
    /// </summary>
    public FanMonitor()
    {
        ReadTimer = new System.Timers.Timer(_readTimeout);
        ReadTimer.Elapsed += WorkerRoutine;
        ReadTimer.AutoReset = true;
        ReadTimer.Start();
    }

    private System.Timers.Timer ReadTimer { get; }

    public bool CommunicationTrouble { get; set; }

    public bool Fan1Trouble { get; set; }

    public bool Fan2Trouble { get; set; }

    public bool Fan3Trouble { get; set; }

    public void Dispose()
    {
        _stopping = true;
        ReadTimer?.Stop();
        ReadTimer?.Dispose();
    }

    private void WorkerRoutine(object? source, ElapsedEventArgs e)
    {
        // Stops the timer while the request runs, which can take up to the SNMP timeout, so ticks
        // never overlap; the timer is restarted at the end.
        ReadTimer.Stop();
        try
        {
            IList<Variable> vars = Messenger.Get(
                VersionCode.V1,
                IPEndPoint.Parse(Environment.GetEnvironmentVariable("FenrevelFanMonitorEndPoint") ?? "127.0.0.1:161"),
                new OctetString("public"),
                _objectIds,
                (int)_snmpTimeout.TotalMilliseconds);

            _failCount = 0;
            CommunicationTrouble = false;

            // Result order follows _objectIds, so indexes 0 to 2 feed fans 1 to 3; a value that
            // does not parse as an integer leaves that fan's flag unchanged.
            for (int index = 0; index < vars.Count; ++index)
            {
                if (!Int32.TryParse(vars[index].Data.ToString(), out int value))
                {
                    continue;
                }

                switch (index)
                {
                    case 0:
                        // Example: a reading of 150 sets the flag, and a reading of 200 or more
                        // clears it.
                        Fan1Trouble = (value < 200);
                        break;

                    case 1:
                        Fan2Trouble = (value < 200);
                        break;

                    case 2:
                        Fan3Trouble = (value < 200);
                        break;
                }
            }
        }
        catch (SnmpException)
        {
            _failCount += 1;
        }
        catch (SocketException)
        {
            _failCount += 1;
        }

        // With a limit of 4, the fourth failed tick in a row raises the flag; earlier failures
        // leave it as it was.
        if (_failCount >= SnmpMaxFailCount)
        {
            CommunicationTrouble = true;
        }

        if (!_stopping)
        {
            ReadTimer.Start();
        }
    }
}
