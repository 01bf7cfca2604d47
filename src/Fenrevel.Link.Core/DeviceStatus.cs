namespace Fenrevel.Link.Core;

/// <summary>
/// The status for a transmitter.
/// </summary>
public sealed class DeviceStatus
{
  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="address">Transmitter address.</param>
  /// <param name="key">Status key.</param>
  /// <param name="isTrouble">Trouble condition when true; otherwise information.</param>
  /// <param name="message">Status message.</param>
  public DeviceStatus(string address, string key, bool isTrouble, string message)
  {
    Address = address;
    Key = key;
    // Trouble and information statuses share this type; IsTrouble decides which path ErrorCache
    // takes.
    IsTrouble = isTrouble;
    Message = message;
  }

  /// <summary>
  /// Transmitter address.
  /// </summary>
  public string Address { get; }

  /// <summary>
  /// Device key.
  /// </summary>
  public string Key { get; }

  /// <summary>
  /// Trouble condition when true; otherwise information.
  /// </summary>
  public bool IsTrouble { get; }

  /// <summary>
  /// Trouble or information message.
  /// </summary>
  public string Message { get; }

  /// <summary>
  /// Whether the trouble is removed.
  /// </summary>
  public bool IsRemoved => Message.IsNullOrEmpty();
}
