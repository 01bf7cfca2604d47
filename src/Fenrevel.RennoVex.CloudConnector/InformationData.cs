namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Class describes information of an mqtt information service response messages
/// </summary>
public class InformationData
{

    /// <summary>
    /// Information data constructor
    /// </summary>
    /// <param name="childUri">Child uri</param>
    /// <param name="objectType">Object type</param>
    /// <param name="objectName">Object name</param>
    public InformationData(string childUri, uint objectType, string objectName)
    {
        // No argument is validated here, so ChildUri and ObjectName may be null or empty.
        ChildUri = childUri;
        ObjectType = objectType;
        // PropertyData is not set by the constructor and stays null until assigned.
        ObjectName = objectName;
    }


    /// <summary>
    /// Gets the child uri.
    /// </summary>
    /// <value>The child uri.</value>
    public string ChildUri { get; }


    /// <summary>
    /// Gets the type of the object.
    /// </summary>
    /// <value>The type of the object.</value>
    public uint ObjectType { get; }


    /// <summary>
    /// Gets the name of the object.
    /// </summary>
    /// <value>The name of the object.</value>
    public string ObjectName { get; }


    /// <summary>
    /// Gets or sets the property data.
    /// </summary>
    /// <value>The property data.</value>
    public InformationPropertyData PropertyData { get; set; }
}
