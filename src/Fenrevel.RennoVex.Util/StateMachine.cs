namespace Fenrevel.RennoVex.Util
{
    /// <summary>
    /// Runs the handler added for the step from the state seen at the last service to the current
    /// state (a state to itself while it stays). Built with ManualPoll the owner calls Service;
    /// otherwise a timer services it every pollInterval milliseconds.
    /// </summary>
    public sealed class StateMachine<T> : IDisposable where T : struct, Enum
    {
        public const int ManualPoll = 0;
        public const int DefaultPollInterval = 100;

        private readonly Dictionary<(T From, T To), Action> _transitions = new();
        private readonly object _lock = new();
        private readonly Timer _timer;
        private T _last;

        public StateMachine(T initial, int pollInterval = DefaultPollInterval)
        {
            State = initial;
            _last = initial;
            if (pollInterval != ManualPoll)
            {
                _timer = new Timer(_ => Service(), null, pollInterval, pollInterval);
            }
        }

        public T State { get; set; }

        public void Add(T from, T to, Action action)
        {
            lock (_lock)
            {
                _transitions[(from, to)] = action;
            }
        }

        public void Service()
        {
            if (!Monitor.TryEnter(_lock))
            {
                return; // a timer tick is still running the previous step
            }

            try
            {
                var current = State;
                if (!_transitions.TryGetValue((_last, current), out var action))
                {
                    _transitions.TryGetValue((current, current), out action);
                }

                _last = current;
                action?.Invoke();
            }
            finally
            {
                Monitor.Exit(_lock);
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
