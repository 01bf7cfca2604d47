namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Class describes an information property item
/// </summary>
public sealed class InformationPropertyDataItem
{
    /// <summary>
    /// Information Property data item ctor
    /// </summary>
    /// <param name="key">Information Property item key</param>
    /// <param name="name">Information Property display name</param>
    /// <param name="data">Information Property data</param>
    public InformationPropertyDataItem(string key, string name, string data)
    {
        // Values are stored as given with no null check; only InformationPropertyData.Add filters
        // out empty strings.
        Key = key;
        Name = name;
        Data = data;
    }


    /// <summary>
    /// Information Property item key
    /// </summary>
    public string Key { get; set; }


    /// <summary>
    /// Information Property display name
    /// </summary>
    public string Name { get; set; }


    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    public string Data { get; set; }
}
