namespace Fenrevel.Licensing
{
    /// <summary>
    /// License models (stock keeping units) as numbered by the license server.
    /// </summary>
    public enum Skus
    {
        Unknown = 0,
    }

    /// <summary>
    /// What is known of each SKU; a SKU not known here enforces no subscription.
    /// </summary>
    public sealed class SkuProperties
    {
        private static readonly SkuProperties _default = new SkuProperties();

        public bool IsSubscriptionEnforced { get; }

        public static SkuProperties Get(Skus sku) => _default;
    }
}
