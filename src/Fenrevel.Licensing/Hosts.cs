namespace Fenrevel.Licensing
{
    /// <summary>
    /// The license and update servers a client can talk to.
    /// </summary>
    public enum Hosts
    {
        Production,
        Staging,
    }
}
