/*
 * Converts objects to and from XML strings through an XmlSerializer for type T.
 */
using System.Xml.Serialization;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

public static class DataSerializer
{
    public static string SerializeXml<T>(object data)
    {
        using var writer = new StringWriter();
        // T, not the runtime type of data, picks the serializer, so data must be a T.
        var serializer = new XmlSerializer(typeof(T));
        serializer.Serialize(writer, data);
        return writer.ToString();
    }

    public static T DeserializeXml<T>(string data)
    {
        using var reader = new StringReader(data);
        var serializer = new XmlSerializer(typeof(T));
        return (T)serializer.Deserialize(reader)!;
    }
}
