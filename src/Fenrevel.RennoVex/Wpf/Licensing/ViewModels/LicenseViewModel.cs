/*
 * Presents the current software license from a license server and offers refresh, offline
 * validation by code, and license file installation. Every path that changes the license goes
 * through UpdateLicense, which replaces the cached license and raises change notifications for all
 * displayed properties. A five-minute dispatcher timer re-raises LastValidationDate so that the
 * date is re-read from the license, and UnloadCommand stops the timer.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Fenrevel.Licensing;
using Fenrevel.RennoVex.Wpf.Controls;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.Licensing.ViewModels;

public sealed class LicenseViewModel : BindableBase
{
    private readonly ILicenseServer _server;
    private ISoftwareLicense? _license;

    public LicenseViewModel(ILicenseServer server)
    {
        _server = server;
        // Refresh asks the server for a new license instead of reusing the cached one.
        RefreshCommand = new DelegateCommand(() => UpdateLicense(server.RequestLicense()));
        // Sets _license before any binding reads it, which the null-forgiving getters below rely
        // on.
        UpdateLicense(server.License);
        // The timer ticks on the dispatcher of the thread that builds this view model.
        var timer = new DispatcherTimer(TimeSpan.FromMinutes(5), DispatcherPriority.Normal, (_, _) => RaisePropertyChanged(nameof(LastValidationDate)), Dispatcher.CurrentDispatcher);
        UnloadCommand = new DelegateCommand(timer.Stop);
        timer.Start();
        UseValidationCodeCommand = new DelegateCommand(UseValidationCode);
        InstallLicenseFileCommand = new DelegateCommand(InstallLicense);
    }

    public ICommand RefreshCommand { get; }

    public ICommand UnloadCommand { get; }

    public ICommand UseValidationCodeCommand { get; }

    public ICommand InstallLicenseFileCommand { get; }

    public static string AssetId => SoftwareLicense.AssetId;

    /// <summary>
    /// The max version is shown only for licenses that are neither subscription-enforced nor held
    /// by a subscriber.
    /// </summary>
    public bool MaxVersionVisible => !_license!.IsSubscriptionEnforced && !_license.Subscriber;

    public string? MaxVersion => _license!.MaxVersion;

    public string LicenseId => _license!.LicenseId.GetDefaultIfEmpty(Localization.Resources.Not_available);

    public string AssetName => _license!.AssetName.GetDefaultIfEmpty(Localization.Resources.Not_available);

    public string Customer => _license!.CustomerName.GetDefaultIfEmpty(Localization.Resources.Not_available);

    /// <summary>
    /// Non-null only while validation is stale.
    /// </summary>
    public string? Error => _license!.IsValidationStale ? Localization.Resources.The_license_needs_to_be_validated : null;

    public string LastValidationDate => _license!.LastValidation.ToLocalTime().ToShortDateString();

    public string Model => _license!.SkuName.GetDefaultIfEmpty(Localization.Resources.Not_available);

    /// <summary>
    /// The same end date is used in both cases; only the expired or expires wording changes.
    /// </summary>
    public string SubscriptionString => _license!.IsSubscriptionExpired ? string.Format(System.Globalization.CultureInfo.CurrentCulture, Localization.Resources.Expired_placeholder0, _license.SubscriptionEndDate) : string.Format(System.Globalization.CultureInfo.CurrentCulture, Localization.Resources.Expires_placeholder0, _license.SubscriptionEndDate);

    /// <summary>
    /// The validator returns null for an accepted code and the localized rejection text otherwise.
    /// </summary>
    private void UseValidationCode() => TextInput.ShowDialog(
        Localization.Resources.Enter_a_code_to_validate_the_license,
        Localization.Resources.Placeholder0_Licensing.FormatCurrentCulture(Localization.Resources.RennoVex),
        Localization.Resources.Offline_Validation_Code,
        128,
        code => Validate(code) ? null : Localization.Resources.Unrecognized_validation_code_Please_contact_your_dealer);

    /// <summary>
    /// On success the cached license is reloaded from the server, so the displayed fields show the
    /// validated license.
    /// </summary>
    private bool Validate(string code)
    {
        var valid = _server.ValidateOffline(code);

        if (valid)
        {
            UpdateLicense(_server.License);
        }

        return valid;
    }

    /// <summary>
    /// A false result leaves the displayed license unchanged.
    /// </summary>
    private void InstallLicense()
    {
        if (_server.InstallOfflineLicense())
        {
            UpdateLicense(_server.License);
        }
    }

    private void UpdateLicense(ISoftwareLicense license)
    {
        _license = license;
        RaisePropertyChanged(nameof(AssetId));
        RaisePropertyChanged(nameof(MaxVersionVisible));
        RaisePropertyChanged(nameof(MaxVersion));
        RaisePropertyChanged(nameof(LicenseId));
        RaisePropertyChanged(nameof(AssetName));
        RaisePropertyChanged(nameof(Customer));
        RaisePropertyChanged(nameof(Error));
        RaisePropertyChanged(nameof(LastValidationDate));
        RaisePropertyChanged(nameof(Model));
        RaisePropertyChanged(nameof(SubscriptionString));
    }
}
