namespace Fenrevel.Licensing
{
    /// <summary>
    /// Features and counted objects of an IntelliView Link license.
    /// </summary>
    public enum IntelliViewLinkFeatures
    {
        IntelliView,
        Connection,
        IntelliViewCloud,
        Panels,
        Subscription,
    }

    /// <summary>
    /// Features and counted objects of a RennoVex (PANEL-NET) license.
    /// </summary>
    public enum RennoVexFeatures
    {
        PN_Technical_Support,
    }
}
