using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrevel.Wpf
{
    /// <summary>
    /// A command whose execution reports whether it went through (pane hiding, window saving).
    /// </summary>
    public interface IPredicateCommand : ICommand
    {
        new bool Execute(object parameter);
    }

    /// <summary>
    /// Base of commands that are always enabled and take no parameter.
    /// </summary>
    public abstract class CommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => Execute();

        protected abstract void Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(Convert(parameter)) ?? true;

        public void Execute(object parameter) => _execute(Convert(parameter));

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// XAML passes command parameters as text, so "True" reaches a DelegateCommand&lt;bool&gt; as a string.
        /// </summary>
        private static T Convert(object parameter) => parameter switch
        {
            null => default,
            T value => value,
            _ => (T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture)
        };
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute())
        {
        }
    }

    public sealed class DelegatePredicateCommand : IPredicateCommand
    {
        private readonly Func<bool> _execute;

        public DelegatePredicateCommand(Func<bool> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public bool Execute(object parameter) => _execute();

        void ICommand.Execute(object parameter) => _execute();
    }

    /// <summary>
    /// Runs a task-returning action; it is disabled while a run is in progress.
    /// </summary>
    public class AsyncDelegateCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private bool _isExecuting;

        public AsyncDelegateCommand(Func<T, Task> execute)
            : this(execute, null)
        {
        }

        public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => !_isExecuting && (_canExecute?.Invoke((T)parameter) ?? true);

        public async void Execute(object parameter) => await ExecuteAsync((T)parameter);

        public async Task ExecuteAsync(T parameter)
        {
            _isExecuting = true;
            RaiseCanExecuteChanged();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class AsyncDelegateCommand : AsyncDelegateCommand<object>
    {
        public AsyncDelegateCommand(Func<Task> execute)
            : this(execute, null)
        {
        }

        public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute())
        {
        }
    }
}
