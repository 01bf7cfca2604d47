/*
 * Validates an optional backup password: an empty value is accepted, while any value of one to
 * seven characters raises the length error.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public sealed class PanelConfigurationBackupPasswordViewModel : PropertyViewModel<string>
{
   public PanelConfigurationBackupPasswordViewModel(string value)
      : this(value, null)
   {
   }

   public PanelConfigurationBackupPasswordViewModel(string value, Action valueChanged)
      : base(value, valueChanged)
   {
   }

   protected override void GetAllValidationErrors()
   {
      // For example, length 0 passes, 5 fails, and 8 passes.
      AddValidationError(() => Value.Length is > 0 and < 8,
                         Resources.Panel_Configuration_Backup_Password_must_be_at_least_8_characters_long);
   }
}
