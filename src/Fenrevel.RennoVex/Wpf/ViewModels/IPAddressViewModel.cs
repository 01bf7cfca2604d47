using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

using Fenrevel.Localization;

public sealed class IPAddressViewModel : PropertyViewModel<string>
{
   #region -- Lifecycle --------------------------------------------
   
   public IPAddressViewModel(string value)
      : this(value, (Func<IEnumerable<string>>?)null)
   {
   }
   
   public IPAddressViewModel(string value, Func<IEnumerable<string>> getIPAddresses)
      : this(value, getIPAddresses, null)
   {
   }
   
   public IPAddressViewModel(string value, Action valueChanged)
      : this(value, null, valueChanged)
   {
   }
   
   public IPAddressViewModel(string value, Func<IEnumerable<string>>? getIPAddresses, Action? valueChanged)
      : base(value ?? string.Empty, valueChanged)
   {
      _getIPAddresses = getIPAddresses;
   }
   
   #endregion

   #region -- Validation -------------------------------------------
   
   protected override void GetAllValidationErrors()
   {
      AddValidationError(() => Value.IsNullOrWhiteSpace() || Value.ToIPAddress() == null || Value == "0.0.0.0",
         Resources.Invalid_IP_Address);
      // Compares parsed results rather than raw text, and invokes the callback on each validation;
      // when no callback was given this check never fires.
      AddValidationError(() => _getIPAddresses?.Invoke().Any(i => i.ToIPAddress()?.Equals(Value.ToIPAddress()) == true) == true,
         Resources.IP_Address_is_already_in_use);
   }
   
   #endregion

   #region -- Data members -----------------------------------------
   
   private readonly Func<IEnumerable<string>>? _getIPAddresses;

   #endregion
}
