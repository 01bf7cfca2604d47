/*
 * Contract between the registration dialogs and the licensing backend. The view models call it for
 * sign-in, license listing, binding and offline validation. License and LicenseUpdated expose the
 * current license and its replacements. LicenseServer implements it.
 */
using Fenrevel.Licensing;
using Fenrevel.Licensing.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrevel.SoftwareLicensing.Registration;

public interface ILicenseServer : IDisposable
{
    SoftwareLicense License { get; }
    LicensedProducts LicensedProduct { get; }
    event EventHandler<SoftwareLicense>? LicenseUpdated;

    Task<CommunicationResult> RegisterAsync(string assetName, string licenseId, string? customerName, string version);
    Task<IReadOnlyCollection<AssetLicense>?> RequestAvailableLicensesAsync();
    SoftwareLicense? RequestLicense();
    Task<CommunicationResult> SignInAsync(string username, string password);
    bool ValidateOffline(string validationCode);
    bool InstallOfflineLicense();
}
