/*
 * Splits configuration access into a disposable polling reader and a writer, which
 * ConfigurationXml combines.
 */
namespace Fenrevel.IntelliViewLink.ConfigurationXml;

public interface IConfigurationXml : IConfigurationXmlReader, IConfigurationXmlWriter
{
}

public interface IConfigurationXmlReader : IDisposable
{
    DataHolder Data { get; }
    
    void PollFile();
}

public interface IConfigurationXmlWriter
{
    void Write(DataHolder data);
}
