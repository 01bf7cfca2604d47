using System.Xml.Serialization;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

/// <summary>
/// Configuration information for each instance/client
/// </summary>
[Serializable]
public sealed class ConfigMappingPair
{
    /// <summary>
    /// Friendly name for this instance
    /// </summary>
    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// User name for this instance
    /// </summary>
    [XmlAttribute(AttributeName = "userName")]
    public string UserName { get; set; } = string.Empty;

    /// <summary>
    /// Password for this instance
    /// </summary>
    [XmlAttribute(AttributeName = "password")]
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Database Password
    /// </summary>
    [XmlAttribute(AttributeName = "databasePassword")]
    public string PanelDatabasePassword { get; set; } = string.Empty;
}
