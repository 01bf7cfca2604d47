/*
 * String property trimmed of surrounding whitespace, with null kept as null. It gets a validation
 * error when EmailAddressAttribute rejects the value.
 */
using System.ComponentModel.DataAnnotations;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class EmailAddressViewModel : PropertyViewModel<string>
{
	public EmailAddressViewModel(string value)
		: this(value, null)
	{
	}

	public EmailAddressViewModel(string value, Action valueChanged)
		: base(value, valueChanged)
	{
	}

	protected override void Sanitize()
	{
		base.Value = base.Value?.Trim();
	}

	protected override void GetAllValidationErrors()
	{
		AddValidationError(() => !new EmailAddressAttribute().IsValid(Value), Fenrevel.Localization.Resources.The_email_address_entered_is_invalid);
	}
}
