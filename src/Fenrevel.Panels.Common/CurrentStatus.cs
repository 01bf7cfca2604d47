using System.Diagnostics;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Defines when one-time current status messages should be considered finished.
/// </summary>
public class CurrentStatus
{
    // When reached we assume no more current status should arrive, and consider ourselves done.
    private static readonly TimeSpan _defaultEventTimeout = TimeSpan.FromSeconds(30);

    // When reached we suppose no more status should ever arrive, and consider ourselves done.
    // This is our failsafe condition to ensure refresh eventually completes even if lots of events often restart the event timeout timer.
    private static readonly TimeSpan _defaultFailsafeTimeout = TimeSpan.FromMinutes(5.5);

    // When reached we consider ourselves finished immediately.
    private static readonly TimeSpan _defaultFinalTimeout = TimeSpan.FromMinutes(5);

    private readonly TimeSpan _eventTimeout;
    private readonly TimeSpan _failsafeTimeout;
    private readonly TimeSpan _finalTimeout;

    private readonly Stopwatch _eventTimer = new();
    private readonly Stopwatch _failsafeTimer = new();
    private readonly Stopwatch _finalTimer = new();
    private readonly Action<CurrentStatus> _doCurrentStatus;
    private bool _refreshDone;

    public CurrentStatus(Action<CurrentStatus> doCurrentStatus)
        : this(doCurrentStatus, _defaultEventTimeout, _defaultFailsafeTimeout, _defaultFinalTimeout)
    {
    }

    public CurrentStatus(Action<CurrentStatus> doCurrentStatus, TimeSpan eventTimeout, TimeSpan failsafeTimeout, TimeSpan finalTimeout)
    {
        _doCurrentStatus = doCurrentStatus;
        _eventTimeout = eventTimeout;
        _failsafeTimeout = failsafeTimeout;
        _finalTimeout = finalTimeout;

        _eventTimer.Start();
        _failsafeTimer.Start();
        _finalTimer.Start();
    }

    /// <summary>
    /// Called whenever a new event arrives.
    /// </summary>
    public void OnEvent()
    {
        if (_eventTimer.IsRunning)
            _eventTimer.Restart();
    }

    /// <summary>
    /// Called whenever the last non-event status was sent in a refresh sequence.
    /// If the very first status sent is a current status event, then this is never called and the failsafe timer is necessary to 
    /// ensure CurrentStatus eventually considers its job done.
    /// </summary>
    public void OnRefreshEnd()
    {
        _refreshDone = true;
    }

    /// <summary>
    /// Whether the job is considered complete.
    /// TAKES COMPLETE CONTROL, by sending the correct CurrentStatus messages, once the event timer times out.
    /// </summary>
    public bool IsFinished()
    {
        if (_eventTimer.IsRunning)
        {
            if (_eventTimer.ElapsedMilliseconds > _eventTimeout.TotalMilliseconds
                || _failsafeTimer.ElapsedMilliseconds > _failsafeTimeout.TotalMilliseconds)
            {
                // Take control. No more unsolicited events arrived for too long, or we waited too long and won't wait anymore - take control.
                _eventTimer.Stop();
                _finalTimer.Restart();
                _doCurrentStatus(this);
            }

            return false;
        }

        return _refreshDone || _finalTimer.ElapsedMilliseconds > _finalTimeout.TotalMilliseconds;
    }
}
