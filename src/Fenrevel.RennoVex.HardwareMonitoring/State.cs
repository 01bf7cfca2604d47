namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// States that the state machine can be in.
/// </summary>
internal enum State
{
    /// <summary>
    /// Each state has only a transition to itself. The handlers set State directly to move between
    /// states.
    /// </summary>
    Init,
    Idle,
    WaitSupervision,
    WaitRead,
    Error,
}
