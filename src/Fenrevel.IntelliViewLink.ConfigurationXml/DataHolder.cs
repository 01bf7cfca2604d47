using System.Xml.Serialization;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

/// <summary>
/// Data holder for IntelliViewLink configuration.xml
/// </summary>
[Serializable]
[XmlType(TypeName = "link")]
public sealed class DataHolder
{
    /// <summary>
    /// Configuration information
    /// </summary>
    [XmlElement(ElementName = "config")]
    public ConfigMappingPair Config { get; set; } = new();

    /// <summary>
    /// List of panel data
    /// </summary>
    [XmlElement(ElementName = "panel")]
    public List<PanelMappingPair> Items { get; set; } = new();

    /// <summary>
    /// Clone into a new DataHolder
    /// </summary>
    /// <returns>DataHolder</returns>
    public DataHolder Clone()
    {
        // Only the config values are copied; Items refers to the same list, so changes to panels
        // in the copy also show in the original.
        return new DataHolder
        {
            Config =
            {
                Name = Config.Name,
                UserName = Config.UserName,
                Password = Config.Password,
                PanelDatabasePassword = Config.PanelDatabasePassword
            },
            Items = Items
        };
    }
}
