namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// State of an input.
/// </summary>
public enum InputState
{
    /// <summary>
    /// No trouble.
    /// </summary>
    Normal,

    /// <summary>
    /// Fault on the return side of a monitored device.
    /// </summary>
    Open,

    /// <summary>
    /// Fault on the send side of a monitored device.
    /// </summary>
    Short,
}
