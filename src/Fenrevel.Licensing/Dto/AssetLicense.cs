namespace Fenrevel.Licensing.Dto
{
    /// <summary>
    /// A license of the signed-in account that an asset (computer) can be bound to.
    /// </summary>
    public sealed class AssetLicense
    {
        public Guid LicenseId { get; set; }
        public int SkuId { get; set; }
        public string SkuName { get; set; }
        public string MaxVersion { get; set; }
        public string AssetId { get; set; }
        public bool Subscriber { get; set; }
    }
}
