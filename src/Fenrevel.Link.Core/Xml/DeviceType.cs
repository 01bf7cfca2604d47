namespace Fenrevel.Link.Core.Xml
{
    /// <summary>
    /// Link device type
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Kinds of device in the link tree.
        /// </summary>
        Link,
        Panel
    }
}
