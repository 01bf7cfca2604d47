using System.Xml.Serialization;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

/// <summary>
/// IP/Address/Port information for each panel
/// </summary>
[Serializable]
public sealed class PanelMappingPair
{
    /// <summary>
    /// Used when the port attribute is absent from the file, since the serializer leaves the
    /// initializer value in place; all other panel attributes stay null when missing.
    /// </summary>
    private const int DefaultPanelPort = 32000;

    /// <summary>
    /// IpAddress of panel
    /// </summary>
    [XmlAttribute(AttributeName = "ip")]
    public string IP { get; set; } = null!;

    /// <summary>
    /// Address for panel
    /// </summary>
    [XmlAttribute(AttributeName = "address")]
    public string Address { get; set; } = null!;

    /// <summary>
    /// Userid for panel
    /// </summary>
    [XmlAttribute(AttributeName = "userCode")]
    public string UserId { get; set; } = null!;

    /// <summary>
    /// Friendly name for panel
    /// </summary>
    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Panel port
    /// </summary>
    [XmlAttribute(AttributeName = "port")]
    public uint Port { get; set; } = DefaultPanelPort;
}
