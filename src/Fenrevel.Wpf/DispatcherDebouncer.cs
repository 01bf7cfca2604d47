using System.Windows.Threading;

namespace Fenrevel.Wpf
{
    /// <summary>
    /// Runs the last action handed to BeginInvoke once no other has come for the given delay.
    /// </summary>
    public sealed class DispatcherDebouncer
    {
        private readonly DispatcherTimer _timer;
        private Action _action;

        public DispatcherDebouncer(DispatcherPriority priority, TimeSpan delay)
        {
            _timer = new DispatcherTimer(priority) { Interval = delay };
            _timer.Tick += (_, _) =>
            {
                _timer.Stop();
                _action?.Invoke();
            };
        }

        public void BeginInvoke(Action action)
        {
            _action = action;
            _timer.Stop();
            _timer.Start();
        }
    }
}
