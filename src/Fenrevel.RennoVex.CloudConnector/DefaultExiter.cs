using Fenrevel.Core.App;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Class implements the default application exit.
/// </summary>
/// <seealso cref="IApplicationExit"/>
public class DefaultExiter : IApplicationExit
{
    /// <summary>
    /// Notification of the exit from the application.
    /// </summary>
    public event EventHandler? Cleanup;

    /// <summary>
    /// Exits the application.
    /// </summary>
    void IApplicationExit.Exit()
    {
    }
}
