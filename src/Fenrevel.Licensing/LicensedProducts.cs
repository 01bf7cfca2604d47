namespace Fenrevel.Licensing
{
    /// <summary>
    /// The products sold under a software license.
    /// </summary>
    public enum LicensedProducts
    {
        IntelliView,
        IntelliViewLink,
        PANEL_NET,
    }

    /// <summary>
    /// What is known of each licensed product.
    /// </summary>
    public sealed class LicensedProductProperties
    {
        private static readonly Dictionary<LicensedProducts, LicensedProductProperties> _properties = new()
        {
            { LicensedProducts.IntelliView, new LicensedProductProperties("IntelliView") },
            { LicensedProducts.IntelliViewLink, new LicensedProductProperties("IntelliView Link") },
            { LicensedProducts.PANEL_NET, new LicensedProductProperties("PANEL-NET") },
        };

        private LicensedProductProperties(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static LicensedProductProperties? Get(LicensedProducts product) => _properties.GetValueOrDefault(product);
    }

    /// <summary>
    /// Names of the update packages of the licensed products.
    /// </summary>
    public static class PackageNames
    {
        public static string FromLicensedProducts(LicensedProducts product) => product.ToString();
    }
}
