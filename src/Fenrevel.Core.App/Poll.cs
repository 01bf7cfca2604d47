namespace Fenrevel.Core.App
{
    /// <summary>
    /// Runs an action every period on the thread pool until disposed. A run never overlaps the previous one,
    /// and an exception in one run is logged and does not end the polling.
    /// </summary>
    public sealed class Poll : IDisposable
    {
        private readonly Action _action;
        private readonly int _period;
        private readonly Timer _timer;
        private volatile bool _isDisposed;

        private Poll(Action action, int period)
        {
            _action = action;
            _period = period;
            _timer = new Timer(_ => Run(), null, period, Timeout.Infinite);
        }

        public static Poll Create(Action action, int period) => new Poll(action, period);

        public void Dispose()
        {
            _isDisposed = true;
            _timer.Dispose();
        }

        private void Run()
        {
            if (_isDisposed)
                return;

            try
            {
                _action();
            }
            catch (Exception ex)
            {
                TaskExceptionLogger.Log(ex);
            }

            if (!_isDisposed)
            {
                try { _timer.Change(_period, Timeout.Infinite); }
                catch (ObjectDisposedException) { }
            }
        }
    }
}
