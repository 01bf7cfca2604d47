using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Fenrevel.Licensing
{
    /// <summary>
    /// The license of one product on this computer.
    /// A license is only ever held once the license server has issued and signed one; no such license
    /// can be verified here, so this license holds nothing: no features, no counts, and nothing valid.
    /// </summary>
    public sealed class SoftwareLicense : ISoftwareLicense
    {
        public SoftwareLicense(LicensedProducts product)
        {
            Product = product;
        }

        public LicensedProducts Product { get; }

        public bool HasLicense => false;
        public bool IsValid => false;
        public bool IsValidationExpired => false;
        public bool IsValidationStale => false;
        public bool IsSubscriptionEnforced => false;
        public bool IsSubscriptionExpired => false;
        public bool Subscriber => false;
        public string LicenseId => string.Empty;
        public string AssetName => string.Empty;
        public string CustomerName => string.Empty;
        public string SkuName => string.Empty;
        public string? MaxVersion => null;
        public DateTime LastValidation => DateTime.MinValue;
        public DateTime SubscriptionEndDate => DateTime.MinValue;

        /// <summary>
        /// Gets the identity of this computer as the license server knows it.
        /// </summary>
        public static string AssetId { get; } =
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Cryptography.LocalMachine.Name()))).Substring(0, 32);

        public int ObjectCount(Enum feature) => 0;

        public bool HasFeature(Enum feature) => false;

        /// <summary>
        /// Applies an offline validation code. Codes are signed by the license server and none can be verified here.
        /// </summary>
        public bool ApplyLicenseString(string validationCode) => false;

        /// <summary>
        /// Applies an offline license file's text. License files are signed by the license server and none can be verified here.
        /// </summary>
        public bool ApplyOfflineLicenseString(string text, out string error)
        {
            error = "The license file is not valid.";
            return false;
        }

        /// <summary>
        /// Creates the text of an offline license request (.licrq) for the license server to answer with a license file.
        /// </summary>
        public static string CreateOfflineLicenseRequest(LicensedProducts product, string assetName, string? customerName, string? version) =>
            JsonSerializer.Serialize(new { Product = product.ToString(), AssetId, AssetName = assetName, CustomerName = customerName, Version = version });
    }
}
