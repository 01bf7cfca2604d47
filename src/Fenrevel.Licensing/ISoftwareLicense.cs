namespace Fenrevel.Licensing
{
    /// <summary>
    /// The license of one product on this computer.
    /// </summary>
    public interface ISoftwareLicense
    {
        bool HasLicense { get; }
        bool IsValid { get; }
        bool IsValidationExpired { get; }
        bool IsValidationStale { get; }
        bool IsSubscriptionEnforced { get; }
        bool IsSubscriptionExpired { get; }
        bool Subscriber { get; }
        string LicenseId { get; }
        string AssetName { get; }
        string CustomerName { get; }
        string SkuName { get; }
        string? MaxVersion { get; }
        DateTime LastValidation { get; }
        DateTime SubscriptionEndDate { get; }
        int ObjectCount(Enum feature);
        bool HasFeature(Enum feature);
    }
}
