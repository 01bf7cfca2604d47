/*
 * Holds a panel serial number, upper-casing it when sanitized, and flags it when it appears in a
 * caller-supplied list or fails PanelSerialNumber.IsPanel.
 */
using Fenrevel.Panels.Common;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public sealed class PanelSerialNumberViewModel : PropertyViewModel<string>
{
   #region -- Lifecycle --------------------------------------------
   
   public PanelSerialNumberViewModel(string value)
      : this(value, null, null)
   {
   }
   
   public PanelSerialNumberViewModel(string value, Action valueChanged)
      : this(value, null, valueChanged)
   {
   }
   
   public PanelSerialNumberViewModel(string? value, Func<IEnumerable<string>>? getSerialNumbers, Action valueChanged)
      : base(value ?? string.Empty, valueChanged)
   {
      _getSerialNumbers = getSerialNumbers;
   }
   
   #endregion
   
   public static int MaxLength => 14;
   
   protected override void GetAllValidationErrors()
   {
      // Contains uses default string equality, so only exact text matches count as duplicates;
      // without a callback this check never fires.
      AddValidationError(() => _getSerialNumbers?.Invoke().Contains(Value) == true,
                         Resources.Serial_Number_is_already_in_use);
      AddValidationError(() => Value == null || !PanelSerialNumber.IsPanel(Value), Resources.Invalid_serial_number);
   }
   
   protected override void Sanitize()
   {
      // Upper-casing with the invariant culture keeps the result independent of the user's locale.
      Value = Value.ToUpperInvariant();
   }
   
   private readonly Func<IEnumerable<string>>? _getSerialNumbers;
}
