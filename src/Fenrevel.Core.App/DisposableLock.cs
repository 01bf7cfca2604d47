namespace Fenrevel.Core.App
{
    /// <summary>
    /// A lock on an object that stops granting access once disposed, or when the lock cannot be had within the timeout.
    /// </summary>
    public sealed class DisposableLock : IDisposable
    {
        private const int TimeoutMilliseconds = 30000;

        private readonly object _lock;
        private volatile bool _isDisposed;

        public DisposableLock(object lockObject)
        {
            _lock = lockObject;
        }

        public void Lock(Action action) => Lock(() => { action(); return true; });

        /// <summary>
        /// Runs <paramref name="func"/> under the lock; returns default when the lock fails.
        /// </summary>
        public T Lock<T>(Func<T> func)
        {
            if (_isDisposed || !Monitor.TryEnter(_lock, TimeoutMilliseconds))
                return default;

            try
            {
                return _isDisposed ? default : func();
            }
            finally
            {
                Monitor.Exit(_lock);
            }
        }

        public void Dispose() => _isDisposed = true;
    }
}
