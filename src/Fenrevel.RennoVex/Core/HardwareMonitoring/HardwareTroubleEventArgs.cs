/*
 * Event data for a hardware trouble report: the trouble condition and whether it is off-normal,
 * both set once in the constructor.
 */
using Fenrevel.RennoVex.HardwareMonitoring;

namespace Fenrevel.RennoVex.Core.HardwareMonitoring;

public sealed class HardwareTroubleEventArgs : EventArgs
{
    public HardwareTroubleEventArgs(bool isOffnormal, TroubleCondition condition)
    {
        IsOffnormal = isOffnormal;
        Condition = condition;
    }

    public bool IsOffnormal { get; }

    public TroubleCondition Condition { get; }
}
