using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fenrevel.Wpf
{
    /// <summary>
    /// Observable collection that is also a view model with properties of its own.
    /// </summary>
    public class ItemObservableCollection<T> : ObservableCollection<T>
    {
        protected bool SetProperty<TValue>(ref TValue storage, TValue value, [CallerMemberName] string propertyName = null)
        {
            return BindableBase.SetProperty(ref storage, value, p => OnPropertyChanged(new PropertyChangedEventArgs(p)), propertyName);
        }

        /// <summary>
        /// Replaces the items with the given ones.
        /// </summary>
        protected void Reinitialize(IEnumerable<T> items)
        {
            Clear();
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
