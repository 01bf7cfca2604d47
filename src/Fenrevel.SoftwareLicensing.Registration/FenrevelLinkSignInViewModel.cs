/*
 * Backs the sign-in dialog. SignInCommand checks the credentials locally, calls the server, and on
 * success records SignedIn and raises Exit so the window closes. OfflineRegistrationCommand
 * records RegisterOffline and exits without contacting the server. Registration reads Result after
 * ShowDialog returns. If the window is closed any other way, Result keeps its default, Cancelled.
 */
using Fenrevel.Licensing;
using Fenrevel.Localization;
using Fenrevel.Wpf;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrevel.SoftwareLicensing.Registration;

public sealed class FenrevelLinkSignInViewModel : BindableBase
{
    private readonly ILicenseServer _server;
    private bool _isLoading;
    private string? _error;
    private string? _username;
    private string? _password;

    public FenrevelLinkSignInViewModel(ILicenseServer server)
        : this(server, hideOffline: false)
    {
    }

    public FenrevelLinkSignInViewModel(ILicenseServer server, bool hideOffline)
    {
        _server = server;
        HideOffline = hideOffline;
        // The flag is passed negated as isRegistration. When offline registration is hidden, the
        // title is just the product name, without the registration wording.
        Title = Registration.GetTitle(_server.LicensedProduct, !hideOffline);

        SignInCommand = new AsyncDelegateCommand(SignInAsync);
        OfflineRegistrationCommand = new DelegateCommand(RegisterOffline);
    }

    public event EventHandler? Exit;

    // Commands.
    public ICommand SignInCommand { get; }
    public ICommand OfflineRegistrationCommand { get; }

    // Properties.
    public bool HideOffline { get; }
    public string Title { get; }
    /// <summary>
    /// No setter call leaves this at Cancelled, because Cancelled is the enum's first member and so
    /// its default value.
    /// </summary>
    public FenrevelLinkSignInResult Result { get; private set; }
    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }
    public string? Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }
    public string? Username
    {
        get => _username;
        set => SetProperty(ref _username, value);
    }
    public string? Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    private async Task SignInAsync()
    {
        // An empty or whitespace field stops here with a message, before any server call.
        if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
        {
            Error = Resources.A_username_and_password_are_required;
            return;
        }

        // IsLoading brackets the server call so the view can show progress while the thread-pool
        // work runs.
        IsLoading = true;
        var response = await _server.SignInAsync(Username, Password);
        IsLoading = false;
        switch (response)
        {
            case CommunicationResult.Success:
                Result = FenrevelLinkSignInResult.SignedIn;
                // Only success closes the dialog. Uninitialized and Failure set Error and leave
                // the window open so the user can retry.
                Exit?.Invoke(this, EventArgs.Empty);
                break;
            case CommunicationResult.Uninitialized:
                Error = Resources.Unable_to_connect_to_FenrevelLink;
                break;
            case CommunicationResult.Failure:
                Error = Resources.Username_or_password_is_incorrect;
                break;
        }
    }

    /// <summary>
    /// Records the choice and closes. Registration then opens the offline registration window.
    /// </summary>
    private void RegisterOffline()
    {
        Result = FenrevelLinkSignInResult.RegisterOffline;
        Exit?.Invoke(this, EventArgs.Empty);
    }
}
