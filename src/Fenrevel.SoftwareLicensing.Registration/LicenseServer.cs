/*
 * Implements ILicenseServer on top of a Client created for one product. Login, license queries and
 * binding are synchronous Client calls, wrapped in Task.Run so that awaiting callers are not
 * blocked. The current SoftwareLicense is cached in _license. Every replacement through the
 * setter, and the lazy creation on first read, raises LicenseUpdated. InstallOfflineLicense calls
 * the static ApplyOfflineLicense delegate, which starts as null and must be assigned before that
 * call.
 */
using Fenrevel.Licensing;
using Fenrevel.Licensing.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrevel.SoftwareLicensing.Registration;

public sealed class LicenseServer : ILicenseServer
{
    private readonly Client _client;
    private SoftwareLicense? _license;

    public LicenseServer(LicensedProducts licensedProduct)
    {
        LicensedProduct = licensedProduct;
        _client = new Client(LicensedProduct);
    }

    public event EventHandler<SoftwareLicense>? LicenseUpdated;

    public LicensedProducts LicensedProduct { get; }

    /// <summary>The current software license.</summary>
    public SoftwareLicense License
    {
        get
        {
            // Creation happens lazily inside the getter, so simply reading License can raise
            // LicenseUpdated for subscribers.
            if (_license is null)
            {
                _license = new SoftwareLicense(LicensedProduct);
                LicenseUpdated?.Invoke(this, _license);
            }

            return _license;
        }
        private set
        {
            _license = value;
            LicenseUpdated?.Invoke(this, _license);
        }
    }

    public void Dispose()
    {
        _client?.Dispose();
    }

    public bool ValidateOffline(string validationCode)
    {
        // The code is applied to the current license. Only on success is License replaced by a
        // newly constructed SoftwareLicense, which raises LicenseUpdated through the setter.
        if (License.ApplyLicenseString(validationCode))
        {
            License = new SoftwareLicense(LicensedProduct);
            return true;
        }

        return false;
    }

    public bool InstallOfflineLicense()
    {
        if (ApplyOfflineLicense(LicensedProduct, out var offlineLicense))
        {
            License = offlineLicense;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Registration.ApplyOfflineLicense (file dialog and prompts), handed in by the WPF assembly that holds it.
    /// </summary>
    internal static OfflineLicenseApplier ApplyOfflineLicense { get; set; } = null!;

    internal delegate bool OfflineLicenseApplier(LicensedProducts product, out SoftwareLicense? offlineLicense);

    public SoftwareLicense? RequestLicense()
    {
        // Unlike the other server calls, Validate runs synchronously on the calling thread.
        var result = _client.Validate();
        if (result is CommunicationResult.Success)
        {
            License = new SoftwareLicense(LicensedProduct);
        }

        // License is returned whether or not validation succeeded. On failure, this is the cached
        // license, or one created lazily.
        return License;
    }

    public Task<CommunicationResult> SignInAsync(string username, string password)
    {
        // The Client call returns its result directly, so Task.Run moves the blocking work to the
        // thread pool.
        return Task.Run(() =>
        {
            return _client.Login(username, password);
        });
    }

    public Task<IReadOnlyCollection<AssetLicense>?> RequestAvailableLicensesAsync()
    {
        return Task.Run(() =>
        {
            return _client.QueryAvailable();
        });
    }

    public Task<CommunicationResult> RegisterAsync(string assetName, string licenseId, string? customerName, string version)
    {
        return Task.Run(() =>
        {
            var result = _client.Bind(assetName, licenseId, customerName, version);
            if (result is CommunicationResult.Success)
            {
                // The field is cleared directly instead of through the setter, so no event fires
                // here, and this runs on a thread-pool thread. The next read of License builds a
                // new license and raises LicenseUpdated.
                _license = null;
            }
            return result;
        });
    }
}
