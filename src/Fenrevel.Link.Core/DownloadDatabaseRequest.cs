using System.Xml.Linq;
using System.IO;
using Fenrevel.Panels.Configuration;

namespace Fenrevel.Link.Core;

/// <summary>
/// Download database request from the server.
/// </summary>
public sealed class DownloadDatabaseRequest
{
  /// <summary>
  /// All client recipients.
  /// </summary>
  public List<ClientRecipient> Clients { get; } = new();

  internal DownloadDatabaseRequest()
  {
  }

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="responseXml">Xml response.</param>
  public DownloadDatabaseRequest(XDocument responseXml)
  {
    PanelData = GetPanelData(responseXml);
    // A missing request element or SerialNumber attribute gives an empty serial number.
    SerialNumber = responseXml.Descendants("request").FirstOrDefault()?.Attribute("SerialNumber")?.Value ?? string.Empty;
  }

  /// <summary>
  /// Panel serial number.
  /// </summary>
  public string SerialNumber { get; }

  /// <summary>
  /// The panel configuration.
  /// </summary>
  public PanelConfiguration PanelData { get; }

  private static PanelConfiguration GetPanelData(XDocument responseXml)
  {
    // Single throws unless there is exactly one request element; an empty body fails base64
    // decoding rather than returning null.
    var responseRecipients = responseXml.Descendants("request").Single().Value;
    if (responseRecipients is null)
    {
      return null;
    }

    using var stream = new MemoryStream(Convert.FromBase64String(responseRecipients));
    var reader = new PanelConfigurationFileReader();
    // Only the first configuration in the file is used.
    return reader.ReadFromStream(stream)?.First();
  }

  internal string ToXml() => "<response method=\"DownloadDatabase\"/>";
}
