namespace Fenrevel.RennoVex.Core.Licensing
{
    /// <summary>
    /// Connection count tracked for a licensed feature.
    /// </summary>
    /// <typeparam name="T">The license enum</typeparam>
    public interface ITrackedConnectionCount<T> : IDisposable
    {
        event EventHandler<T> CountChanged;

        /// <summary>
        /// Declared nullable, but this implementation never returns null.
        /// </summary>
        int? Count { get; }
    }
}
