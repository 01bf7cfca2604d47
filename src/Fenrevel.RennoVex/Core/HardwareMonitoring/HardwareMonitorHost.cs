/*
 * Turns hardware monitor callbacks into .NET events. Trouble and input-state callbacks are each
 * wrapped in an event-args object and raised with this host as the sender. Output-state callbacks
 * are accepted and ignored. With no subscribers, the null-conditional call drops the notification.
 */
using Fenrevel.RennoVex.HardwareMonitoring;

namespace Fenrevel.RennoVex.Core.HardwareMonitoring;

public sealed class HardwareMonitorHost : IHardwareMonitorInterface
{
    public event EventHandler<HardwareTroubleEventArgs> TroubleReceived;

    public event EventHandler<InputStateChangedEventArgs> InputStateChanged;

    void IHardwareMonitorInterface.OnTrouble(TroubleCondition type, bool state)
    {
        // The callback's state becomes the args' IsOffnormal, and type becomes Condition.
        TroubleReceived?.Invoke(this, new HardwareTroubleEventArgs(state, type));
    }

    void IHardwareMonitorInterface.OnInputStateChange(int id, InputState state, bool isOffnormal)
    {
        InputStateChanged?.Invoke(this, new InputStateChangedEventArgs(id, state, isOffnormal));
    }

    void IHardwareMonitorInterface.OnOutputStateChange(int id, bool state)
    {
    }
}
