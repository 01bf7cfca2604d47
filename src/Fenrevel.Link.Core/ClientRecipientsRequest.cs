/*
 * Holds recipient entries for a Recipients exchange and renders the reply XML. When built from an
 * XDocument, it parses the recipient elements into Clients, but its ToXml only ever returns a
 * ClearRecipients response. When built with the internal constructor, Clients starts empty, the
 * caller fills it, and ToXml lists each entry.
 */
using System.Text;
using System.Xml.Linq;

namespace Fenrevel.Link.Core;

/// <summary>
/// Recipients request from the server.
/// </summary>
public sealed class ClientRecipientsRequest
{
  /// <summary>
  /// Set only by the XDocument constructor; when true, ToXml ignores Clients.
  /// </summary>
  private bool _toClear;

  /// <summary>
  /// All client recipients.
  /// </summary>
  public List<ClientRecipient> Clients { get; } = new List<ClientRecipient>();

  internal ClientRecipientsRequest()
  {
  }

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="responseXml">Xml response.</param>
  public ClientRecipientsRequest(XDocument responseXml)
  {
    Clients = GetClients(responseXml);
    _toClear = true;
  }

  private static List<ClientRecipient> GetClients(XDocument responseXml)
  {
    var clients = new List<ClientRecipient>();
    var responseRecipients = responseXml.Descendants("recipient").ToList();

    // A recipient element with a non-empty address attribute yields an entry whose instance number
    // is null. An element carrying both attributes yields two entries, one from each query.
    var badClients = responseRecipients
                     .Where(r => r.Attribute("address")?.Value.IsNullOrEmpty() == false)
                     .Select(r => new ClientRecipient(null, r.Attribute("address")?.Value));

    var goodClients = responseRecipients
                      .Where(r => r.Attribute("instance")?.Value.IsNullOrEmpty() == false)
                      .Select(r => new ClientRecipient(r.Attribute("instance")?.Value, null));

    clients.AddRange(goodClients);
    clients.AddRange(badClients);
    return clients;
  }

  internal string ToXml()
  {
    if (_toClear)
    {
      return "<response method=\"ClearRecipients\"/>";
    }

    var result = new StringBuilder("<response method=\"Recipients\">");

    // An entry with both values set is written twice, once for each attribute.
    var goodClients = Clients.Where(t => t.InstanceNumber != null).ToList();
    var badClients = Clients.Where(t => t.IPAddress != null).ToList();

    goodClients.ForEach(t => result.Append($"<recipient instance=\"{t.InstanceNumber}\"/>"));
    badClients.ForEach(t => result.Append($"<recipient address=\"{t.IPAddress}\"/>"));

    result.Append("</response>");
    return result.ToString();
  }
}
