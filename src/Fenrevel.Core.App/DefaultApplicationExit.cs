namespace Fenrevel.Core.App
{
    /// <summary>
    /// Runs the cleanup handlers, then ends the process.
    /// </summary>
    public class DefaultApplicationExit : IApplicationExit
    {
        public event EventHandler Cleanup;

        public void Exit()
        {
            Cleanup?.Invoke(this, EventArgs.Empty);
            Environment.Exit(-1);
        }
    }
}
