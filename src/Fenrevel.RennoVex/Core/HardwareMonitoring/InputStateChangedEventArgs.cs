/*
 * Event data for an input change: the input's numeric id, its new InputState and its off-normal
 * flag. All three are set once in the constructor and never change.
 */
using Fenrevel.RennoVex.HardwareMonitoring;

namespace Fenrevel.RennoVex.Core.HardwareMonitoring;

public sealed class InputStateChangedEventArgs : EventArgs
{
    public InputStateChangedEventArgs(int inputId, InputState state, bool isOffnormal)
    {
        InputId = inputId;
        State = state;
        IsOffnormal = isOffnormal;
    }

    public int InputId { get; }

    public InputState State { get; }

    public bool IsOffnormal { get; }
}
