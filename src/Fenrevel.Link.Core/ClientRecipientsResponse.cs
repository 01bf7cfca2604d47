/*
 * Parses every recipient element of a Recipients response into a read-only list of
 * ClientRecipient. Each entry holds either an instance number or an address, with the other left
 * null.
 */
using System.Xml.Linq;

namespace Fenrevel.Link.Core;

/// <summary>
/// Response from the recipients request.
/// </summary>
public sealed class ClientRecipientsResponse
{
  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="responseXml">Xml response.</param>
  public ClientRecipientsResponse(XDocument responseXml) => Clients = GetClients(responseXml);

  /// <summary>
  /// All client recipients.
  /// </summary>
  public IReadOnlyCollection<ClientRecipient> Clients { get; }

  private static IReadOnlyCollection<ClientRecipient> GetClients(XDocument responseXml)
  {
    var clients = new List<ClientRecipient>();
    var responseRecipients = responseXml.Descendants("recipient").ToList();

    // Missing or empty attributes are skipped, and an element with both attributes yields two
    // entries. Instance entries are added before address entries.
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
}
