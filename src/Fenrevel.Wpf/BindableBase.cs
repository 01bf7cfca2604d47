using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fenrevel.Wpf
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when a property set through SetProperty changes.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref storage, value, RaisePropertyChanged, propertyName);
        }

        /// <summary>
        /// Form for classes that raise their own notifications (TextInput).
        /// </summary>
        public static bool SetProperty<T>(ref T storage, T value, Action<string> raisePropertyChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            raisePropertyChanged?.Invoke(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
