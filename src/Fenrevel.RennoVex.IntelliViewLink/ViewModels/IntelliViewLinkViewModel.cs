/*
 * Edits one link's name, email, password and database password, each wrapped in a property view
 * model seeded from the Xml.Link passed in. The password field starts blank and holds only a
 * replacement; typing a non-empty value turns on editing mode, and turning editing off clears and
 * resets the field. AsLink and SetValidPassword fall back to the stored password when the field is
 * empty, so saving without retyping keeps it.
 */
using System.Windows.Input;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core;
using Fenrevel.RennoVex.IntelliViewLink.Xml;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

internal sealed class IntelliViewLinkViewModel : LinkViewModel
{
    private readonly Xml.Link _model;
    private bool _isPasswordEditing;

    public IntelliViewLinkViewModel(Xml.Link link, ICommand register, ICommand view, ICommand update)
        : base(link.Name.GetDefaultIfEmpty(string.Empty), null, register, view, update)
    {
        _model = link;

        Email = new(link.Email);
        // The callback can only set the flag to true (|=), so clearing the text does not leave
        // editing mode by itself.
        Password = new(string.Empty, () => { IsPasswordEditing |= string.IsNullOrEmpty(Password.Value) == false; });
        RevertPasswordCommand = new(() => { IsPasswordEditing = false; }, () => IsPasswordEditing);
        DatabasePassword = new(link.DatabasePassword);
    }

    public PasswordViewModel Password { get; }
    public EmailAddressViewModel Email { get; }
    public DelegateCommand RevertPasswordCommand { get; }
    public PanelConfigurationBackupPasswordViewModel DatabasePassword { get; }

    public bool IsPasswordEditing
    {
        get => _isPasswordEditing;

        set
        {
            SetProperty(ref _isPasswordEditing, value);
            // Revert is enabled only while editing, so its CanExecute must be refreshed on each
            // change.
            RevertPasswordCommand.RaiseCanExecuteChanged();

            // Leaving edit mode discards any typed password, so a reverted edit never reaches
            // AsLink.
            if (value == false)
            {
                Password.Value = string.Empty;
                Password.ResetValidation();
            }
        }
    }

    public void SetValidPassword()
    {
        // Copies a non-empty typed password into the model before leaving edit mode, because
        // leaving clears the field.
        _model.Password = Password.CurrentValue.IsNullOrEmpty() ? _model.Password : Password.CurrentValue;
        IsPasswordEditing = false;
    }

    public Xml.Link AsLink() => new Xml.Link(Name.CurrentValue,
        Email.CurrentValue,
        Password.CurrentValue.IsNullOrEmpty() ? _model.Password : Password.CurrentValue,
        DatabasePassword.CurrentValue);

    public override void Save()
    {
        Name.Commit();
        Email.Commit();
        Password.Commit();
        DatabasePassword.Commit();
    }

    public override void Validate()
    {
        base.Validate();
        AddValidationErrors(EmailValid, Email);
        AddValidationErrors(PasswordValid, Password);
        AddValidationErrors(DatabasePasswordValid, DatabasePassword);
    }

    private bool EmailValid() => Email.Validate() == false;
    /// <summary>
    /// These tell whether a field has errors to report; the password is checked only while it is
    /// being edited and non-empty.
    /// </summary>
    private bool PasswordValid() => IsPasswordEditing && string.IsNullOrEmpty(Password.Value) == false && Password.Validate() == false;
    private bool DatabasePasswordValid() => DatabasePassword.Validate() == false;
}
