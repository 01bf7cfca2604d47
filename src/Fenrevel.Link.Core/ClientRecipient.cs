namespace Fenrevel.Link.Core;

/// <summary>
/// Recipient to a transmitter file.
/// </summary>
public sealed class ClientRecipient(string instanceNumber, string ipAddress)
{
  /// <summary>
  /// Instance number of this client.
  /// </summary>
  public string InstanceNumber { get; } = instanceNumber;

  /// <summary>
  /// Gets the ip address of the client.
  /// </summary>
  public string IPAddress { get; } = ipAddress;
}
