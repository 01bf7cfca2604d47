namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// Interface to push hardware stuff to.
/// </summary>
public interface IHardwareMonitorInterface
{
    /// <summary>
    /// Trouble status has changed.
    /// </summary>
    /// <param name="type">Type of trouble that was reported.</param>
    /// <param name="state">True if experiencing trouble. False if nor.</param>
    void OnTrouble(TroubleCondition type, bool state);

    /// <summary>
    /// Input state has changed.
    /// </summary>
    /// <param name="id">System Input number [1-4].</param>
    /// <param name="state">Value of current state.</param>
    /// <param name="isOffnormal">True if the specified <paramref name="state"/> is an offnormal condition.</param>
    void OnInputStateChange(int id, InputState state, bool isOffnormal);

    /// <summary>
    /// Output state has changed.
    /// </summary>
    /// <param name="id">System Output number [1-1].</param>
    /// <param name="state">True if on.</param>
    void OnOutputStateChange(int id, bool state);
}
