/*
 * Holds a user code, replacing null with an empty string at construction so the length check can
 * run; only an empty code is reported invalid.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public sealed class PanelUserCodeViewModel : PropertyViewModel<string>
{
   public PanelUserCodeViewModel(string? value)
      : base(value ?? string.Empty)
   {
   }

   public PanelUserCodeViewModel(string? value, Action valueChanged)
      : base(value ?? string.Empty, valueChanged)
   {
   }

   public static int MaxLength => 8;

   protected override void GetAllValidationErrors()
   {
      AddValidationError(() => Value.Length == 0, Resources.Invalid_User_Code);
   }
}
