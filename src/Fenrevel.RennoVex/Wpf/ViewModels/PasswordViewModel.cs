/*
 * Holds a password, exposes a 64-character limit, and reports an error whenever the value is
 * shorter than 8 characters, including when it is empty.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public class PasswordViewModel : PropertyViewModel<string>
{
   public PasswordViewModel(string value)
      : this(value, null)
   {
   }
   
   public PasswordViewModel(string value, Action valueChanged)
      : base(value, valueChanged)
   {
   }
   
   public static int MaxLength => 64;

   protected override void GetAllValidationErrors()
   {
      AddValidationError(() => Value.Length < 8, Resources.Password_must_be_at_least_8_characters_long);
   }
}
