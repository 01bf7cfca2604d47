/*
 * Converts message objects to and from XML with XmlSerializer using no default namespace, and
 * renders an XmlDocument as indented lines of text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    internal static class XmlDocumentExtensions
    {

        public static XmlDocument XmlSerialize<T>(this T item) where T : class
        {
            //Namespaces for Fenrevel duress is conflicting with the message tags
            var serializer = new XmlSerializer(typeof(T), string.Empty);
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace keeps the output free of xmlns
            // attributes.
            ns.Add("", "");

            using (StringWriterUtf8 writer = new StringWriterUtf8())
            {
                serializer.Serialize(writer, item, ns);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(writer.ToString());
                return xmlDoc;
            }
        }

        public static T Deserialize<T>(this XmlNode xmlNode) where T : class, new()
        {
            // Reads the node's inner XML, so xmlNode is the wrapping element and its child is the
            // serialized T. Example: on <msg><Foo/></msg> it reads Foo.
            using (StringReader stringReader = new StringReader(xmlNode.InnerXml))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    //Namespaces for Fenrevel duress is conflicting with the message tags
                    XmlSerializer serializer = new XmlSerializer(typeof(T), string.Empty);
                    try
                    {
                        // A root element the serializer does not expect also gives null, since
                        // every exception is caught.
                        if (serializer.Deserialize(xmlReader) is T instance)
                        {
                            return instance;
                        }
                    }
                    catch
                    {
                        // malformed XML yields no result
                    }

                    return null;
                }
            }
        }

        public static IEnumerable<string> ToStringFormatted(this XmlDocument xmlDocument)
        {
            using (var sw = new StringWriterUtf8(new StringBuilder()))
            using (XmlTextWriter xw = new XmlTextWriter(sw) //https://stackoverflow.com/questions/18238348/c-sharp-xmldocument-output-some-character-as-is-instead-of-entities
            {
                Formatting = Formatting.Indented,
            })
            {
                xmlDocument.Save(xw);
                // Splits only on CRLF, so a line ending written as a bare LF stays inside one
                // returned line.
                string[] lines = sw.ToString().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
                return lines;
            }
        }
    }
}
