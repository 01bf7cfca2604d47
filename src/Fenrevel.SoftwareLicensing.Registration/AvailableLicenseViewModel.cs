/*
 * Wraps one server-side AssetLicense as a read-only row for the license list. The display values
 * and both flags are computed once in the constructor. IsPreviousLicense drives the sorting and
 * preselection in RegistrationViewModel.
 */
using Fenrevel.Licensing;
using Fenrevel.Licensing.Dto;
using Fenrevel.Wpf;
using System.Globalization;

namespace Fenrevel.SoftwareLicensing.Registration;

public sealed class AvailableLicenseViewModel : BindableBase
{
    public AvailableLicenseViewModel(AssetLicense model, string assetId)
    {
        Model = model.SkuName;
        Id = model.LicenseId.ToString("D", CultureInfo.InvariantCulture);
        MaxVersion = model.MaxVersion;
        // This is true when the license is already bound to the asset id passed in.
        // RegistrationViewModel passes SoftwareLicense.AssetId here.
        IsPreviousLicense = assetId == model.AssetId;
        IsSubscription = GetSubscriptionStatus(model);
    }

    public string Model { get; }
    public string Id { get; }
    public string MaxVersion { get; }
    public bool IsSubscription { get; }
    public bool IsPreviousLicense { get; }

    private static bool GetSubscriptionStatus(AssetLicense model)
    {
        // If the SKU's properties enforce subscription, the Subscriber flag is ignored.
        var isSubscriptionOnly = SkuProperties.Get((Skus)model.SkuId).IsSubscriptionEnforced;
        if (isSubscriptionOnly)
        {
            // If this is a sub only SKU, return true even if the Subscriber flag is not true
            return true;
        }
        return model.Subscriber;
    }
}
