/*
 * Lets the user pick one item from a list. If the starting value is not in the list, the first
 * item is used instead. Any change to Values that leaves the current item out resets the selection
 * to the first remaining item, or to null when the list is empty.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public sealed class SelectorViewModel<T> : PropertyViewModel<T>
   where T : class
{
   #region -- Lifecycle --------------------------------------------

   public SelectorViewModel(T? value, IReadOnlyCollection<T?> values)
      : this(value, values, null)
   {
   }

   public SelectorViewModel(T? value, IReadOnlyCollection<T?> values, Action? valueChanged)
      : base(values.Contains(value) ? value : values.FirstOrDefault(), valueChanged)
   {
      Values = new ObservableCollection<T?>(values);
      Values.CollectionChanged += OnValuesCollectionChanged;
   }
   #endregion

   #region -- Public Interface -------------------------------------

   public ObservableCollection<T?> Values { get; }
   #endregion

   #region -- Overrides --------------------------------------------

   protected override void GetAllValidationErrors()
   {
      AddValidationError(() => Value == null, Resources.Value_cannot_be_empty);
   }

   #endregion

   #region -- Events handling --------------------------------------

   private void OnValuesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
   {
      // Runs after every add, remove or replace, so a selection that is still present is left
      // untouched.
      if (!Values.Contains(Value))
         Value = Values.FirstOrDefault();
   }
   #endregion
}
