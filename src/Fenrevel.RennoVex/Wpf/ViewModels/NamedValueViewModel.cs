/*
 * Pairs a value fixed at construction with a display name that can be renamed, and raises change
 * notification for the name through SetProperty.
 */
using Fenrevel.Wpf;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public class NamedValueViewModel<T> : BindableBase, INamedValueViewModel
{
   #region -- Lifecycle --------------------------------------------

   protected NamedValueViewModel(string name, T value)
   {
      _name = name;
      Value = value;
   }

   #endregion

   #region -- Public interface -------------------------------------

   public string Name
   {
      get => _name;
      set => this.SetProperty(ref _name, value);
   }

   public T Value { get; }

   #endregion
   
   #region -- Explicitly implemented interfaces -------------------

   /// <summary>
   /// Exposes the typed value as object through the non-generic interface, so value types are boxed
   /// here.
   /// </summary>
   object? INamedValueViewModel.Value => Value;

   #endregion

   #region -- Data members -----------------------------------------

   private string _name;
   
   #endregion
}
