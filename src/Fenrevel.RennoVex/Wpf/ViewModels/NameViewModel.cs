/*
 * Holds an editable name string, trims surrounding whitespace on sanitize, and gives subclasses a
 * case-insensitive comparison helper.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

/// <summary>
/// Provides view-model for name of some object.
/// </summary>
public class NameViewModel : PropertyViewModel<string>
{
   #region -- Lifecycle --------------------------------------------

   public NameViewModel(string? value)
      : this(value, null)
   {
   }

   public NameViewModel(string? value, Action valueChanged)
      : base(value, valueChanged)
   {
   }

   #endregion

   #region ---- Public interface -----------------------------------

   /// <summary>
   /// Static and settable, so a change applies to every instance; the default is 50.
   /// </summary>
   public static int MaxLength { get; set; } = 50;

   #endregion
   
   #region -- Overrides -------------------------------------------

   protected override void Sanitize() => Value = Value?.Trim();

   #endregion

   #region -- Helpers ----------------------------------------------

   /// <summary>
   /// Uses current-culture case-insensitive comparison, so "Main" and "MAIN" are equal, and two
   /// nulls also compare equal.
   /// </summary>
   protected static bool ValuesEqual(string? x, string? y) => string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase) == 0;

   #endregion
}
