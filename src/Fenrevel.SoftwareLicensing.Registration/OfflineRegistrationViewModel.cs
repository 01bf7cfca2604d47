/*
 * Backs the offline registration dialog, which offers two choices. Creating a request only records
 * CreateRequest and closes; the request file itself is written later by RegistrationViewModel.
 * Installing goes through Registration.ApplyOfflineLicense and closes with Installed and the new
 * license. Result starts as Cancelled, which is what Registration sees if the window is closed
 * without either choice.
 */
using Fenrevel.Licensing;
using Fenrevel.Wpf;
using System;
using System.Windows.Input;

namespace Fenrevel.SoftwareLicensing.Registration;

internal sealed class OfflineRegistrationViewModel
{
    private readonly LicensedProducts _product;

    public OfflineRegistrationViewModel(LicensedProducts product)
    {
        _product = product;
        Title = Registration.GetTitle(_product);

        CreateLicenseCommand = new DelegateCommand(CreateLicense);
        InstallLicenseCommand = new DelegateCommand(InstallLicense);
    }

    public event EventHandler? Exit;

    public string Title { get; }

    public ICommand CreateLicenseCommand { get; }
    public ICommand InstallLicenseCommand { get; }
    public (OfflineRegistrationResult result, SoftwareLicense? newLicense) Result { get; private set; } = (OfflineRegistrationResult.Cancelled, null);

    private void CreateLicense()
    {
        Result = (OfflineRegistrationResult.CreateRequest, null);
        Exit?.Invoke(this, EventArgs.Empty);
    }

    private void InstallLicense()
    {
        // If the file is not picked or not applied, Exit is not raised. The dialog stays open, so
        // the user can retry or switch to creating a request.
        if (Registration.ApplyOfflineLicense(_product, out var license))
        {
            Result = (OfflineRegistrationResult.Installed, license);
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }
}
