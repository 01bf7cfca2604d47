using System;

namespace Fenrevel.SoftwareLicensing.Registration;

public interface IRegistration
{
    event EventHandler<string>? RegistrationChanged;

    /// <summary>Displays the registration GUI to the user. Returns true if the license changed.</summary>
    bool Register();
}

/// <summary>
/// Outcome of the offline window; Cancelled is the value when the window is closed.
/// </summary>
public enum OfflineRegistrationResult
{
    Cancelled,
    CreateRequest,
    Installed,
}

/// <summary>
/// Outcome of the sign-in window; Cancelled is the value when the window is closed.
/// </summary>
public enum FenrevelLinkSignInResult
{
    Cancelled,
    SignedIn,
    RegisterOffline,
}
