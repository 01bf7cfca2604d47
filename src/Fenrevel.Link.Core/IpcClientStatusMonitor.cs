namespace Fenrevel.Link.Core;

/// <summary>
/// Monitors the status of the ipc client.
/// </summary>
public sealed class IpcClientStatusMonitor : IDisposable
{
  /// <summary>
  /// Starts at creation time, so a new client is not reported unresponsive during its first 15
  /// seconds.
  /// </summary>
  private DateTime LastReceivedMessageTime { get; set; } = DateTime.Now;

  private readonly IIpcClient _client;
  private readonly TimeSpan _ipcClientResponseTimeout = TimeSpan.FromSeconds(15);

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="client">The ipc client.</param>
  public IpcClientStatusMonitor(IIpcClient client)
  {
    _client = client;
    _client.MessageReceived += OnClientMessageReceived;
  }

  /// <inheritdoc />
  public void Dispose() => _client.MessageReceived -= OnClientMessageReceived;

  /// <summary>
  /// Checks if client hasn't sent a response within the timeout limit.
  /// </summary>
  /// <returns>True if unresponsive, otherwise false.</returns>
  public bool IsUnresponsive() => (DateTime.Now - LastReceivedMessageTime).TotalSeconds > _ipcClientResponseTimeout.TotalSeconds;

  private void OnClientMessageReceived(object sender, EventArgs e) => LastReceivedMessageTime = DateTime.Now;
}
