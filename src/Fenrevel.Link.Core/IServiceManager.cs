namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Service manager
    /// </summary>
    public interface IServiceManager
    {
        /// <summary>
        /// Determines whether this instance is running.
        /// </summary>
        bool IsRunning();
        /// <summary>
        /// Starts this instance.
        /// </summary>
        bool Start();
        /// <summary>
        /// Stops this instance.
        /// </summary>
        bool Stop();
    }
}
