/*
 * Runs registration as a chain of modal dialogs: sign-in first, then either offline registration
 * or the registration window, or both. Register returns true when a license file was installed
 * offline or when the registration window reports a change. In both cases it raises
 * RegistrationChanged with the license id first. A cancelled sign-in or offline dialog returns
 * false without opening anything further. GetTitle supplies the window titles used by the dialogs
 * in this flow.
 */
using Microsoft.Win32;
using Fenrevel.Core.Files;
using Fenrevel.Licensing;
using Fenrevel.Localization;
using Fenrevel.Wpf;
using Fenrevel.Wpf.Controls;
using System;

namespace Fenrevel.SoftwareLicensing.Registration;

public sealed class Registration : IRegistration
{
    private readonly ILicenseServer _licenseServer;

    public Registration(ILicenseServer licenseServer)
    {
        _licenseServer = licenseServer;
    }

    public event EventHandler<string>? RegistrationChanged;

    public static string GetTitle(LicensedProducts product)
    {
        return GetTitle(product, true);
    }

    public static string GetTitle(LicensedProducts product, bool isRegistration)
    {
        // For a product named "Foo", the title is Placeholder0_Registration formatted with "Foo",
        // or just "Foo" when isRegistration is false. A missing or empty name gives the generic
        // Registration text whichever flag is passed.
        var productName = LicensedProductProperties.Get(product)?.Name;
        if (productName is null || productName.IsNullOrEmpty())
        {
            return Resources.Registration;
        }
        if (!isRegistration)
        {
            return productName;
        }
        
        return string.Format(Resources.Placeholder0_Registration, productName);
    }

    public bool Register()
    {
        var model = new FenrevelLinkSignInViewModel(_licenseServer);
        var window = new FenrevelLinkSignInWindow(model);
        window.ShowDialog();

        if (model.Result is FenrevelLinkSignInResult.Cancelled)
        {
            return false;
        }

        // This starts as Cancelled so that the signed-in path skips the offline branch and falls
        // through to an online Register(false).
        var (result, newLicense) = (OfflineRegistrationResult.Cancelled, (SoftwareLicense?)null);
        if (model.Result is FenrevelLinkSignInResult.RegisterOffline)
        {
            (result, newLicense) = RegisterOffline();
            if (result is OfflineRegistrationResult.Installed)
            {
                RegistrationChanged?.Invoke(this, newLicense!.LicenseId);
                return true;
            }
            else if (result is OfflineRegistrationResult.Cancelled)
            {
                return false;
            }
        }

        // Reached after a successful sign-in (online mode) or after choosing CreateRequest
        // offline. In the second case, the registration window opens in offline mode to write the
        // request file.
        return Register(result is OfflineRegistrationResult.CreateRequest);
    }

    internal static bool ApplyOfflineLicense(LicensedProducts product, out SoftwareLicense? offlineLicense)
    {
        offlineLicense = null;

        // A new dialog service, and with it new file dialogs, is created on each call.
        var dialogService = new LicenseDialogService();
        var file = dialogService.GetLicenseFile();
        if (file is null)
        {
            return false;
        }

        // The file's text is applied to a new SoftwareLicense for the product. On failure,
        // offlineLicense is still assigned, so callers must go by the return value.
        offlineLicense = new SoftwareLicense(product);
        if (offlineLicense.ApplyOfflineLicenseString(file.FullText, out var error))
        {
            // The outcome is reported in a prompt either way: the success text, or the error text
            // returned by ApplyOfflineLicenseString.
            Prompt.Show(Resources.Offline_License_applied_successfully, GetTitle(product));
            return true;
        }

        Prompt.Show(error, GetTitle(product));
        return false;
    }

    private (OfflineRegistrationResult result, SoftwareLicense? newLicense) RegisterOffline()
    {
        var licensed = _licenseServer.LicensedProduct;
        var model = new OfflineRegistrationViewModel(licensed);
        new OfflineRegistrationWindow(model).ShowDialog();
        return model.Result;
    }

    private bool Register(bool isOffline)
    {
        var model = new RegistrationViewModel(_licenseServer, _licenseServer.License, isOffline);
        var window = new RegistrationWindow(model);
        window.ShowDialog();
        if (model.HasChanged)
        {
            // SelectedLicense is non-null here, because HasChanged is only set by RegisterAsync
            // after it checked SelectedLicense.
            RegistrationChanged?.Invoke(this, model.SelectedLicense
                !.Id);
            // The returned license is discarded. The call revalidates with the server, and on
            // success replaces the cached License, which raises LicenseUpdated.
            _ = _licenseServer.RequestLicense();
        }

        return model.HasChanged;
    }
}
