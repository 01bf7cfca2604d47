namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Class describes information property data
/// </summary>
public sealed class InformationPropertyData
{

    /// <summary>
    /// Gets the data item with the specified i.
    /// </summary>
    public InformationPropertyDataItem this[int i] => _data[i];


    /// <summary>
    /// Information Property data
    /// </summary>
    private InformationPropertyDataItem[] _data = Array.Empty<InformationPropertyDataItem>();


    /// <summary>
    /// Adds the specified key.
    /// </summary>
    /// <param name="key">Information Property item key</param>
    /// <param name="name">Information Property item display name</param>
    /// <param name="data">Information Property item data</param>
    public void Add(string key, string name, string data)
    {
        // Items with a null or empty key, name or data are dropped without error, so Count can be
        // lower than the number of Add calls.
        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(data))
        {
            // The array grows by exactly one element per accepted item, so adding n items copies
            // the array n times; order of insertion is kept.
            Array.Resize(ref _data, _data.Length + 1);
            _data[_data.Length - 1] = new InformationPropertyDataItem(key, name, data);
        }
    }


    /// <summary>
    /// Gets the data set.
    /// </summary>
    /// <value>The data set.</value>
    public IEnumerable<InformationPropertyDataItem> DataSet => _data;


    /// <summary>
    /// Gets the number of the information property data items.
    /// </summary>
    /// <value>The count.</value>
    public int Count => _data.Length;


    /// <summary>
    /// Gets a value indicating whether this <see cref="InformationPropertyData"/> is empty.
    /// </summary>
    /// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
    public bool Empty => _data.Length == 0;
}
