namespace Fenrevel.Core.App
{
    /// <summary>
    /// How a part stops the whole application after a fatal error; Cleanup runs before it stops.
    /// </summary>
    public interface IApplicationExit
    {
        event EventHandler Cleanup;

        void Exit();
    }
}
