using Fenrevel.Wpf;

namespace Fenrevel.Link.Core.ViewModels
{
    /// <summary>
    /// Signal counter view model
    /// </summary>
    public sealed class SignalCounterViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Backing field; the constructor sets it directly, so the initial count raises no change
        /// notification.
        /// </summary>
        private int _count;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalCounterViewModel" /> class.
        /// </summary>
        /// <param name="name">The counter name.</param>
        /// <param name="initialCount">The counter's initial value.</param>
        public SignalCounterViewModel(string name, int initialCount)
        {
            Name = name;
            _count = initialCount;
        }

        #region Properties

        /// <summary>
        /// Gets the counter name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the counter value.
        /// </summary>
        public int Count
        {
            get { return _count; }
            // Raises a change notification only when the value actually changes.
            set { SetProperty(ref _count, value); }
        }

        #endregion
    }
}
