namespace Fenrevel.Link.Core;

/// <summary>
/// A configuration map response from a ConfigurationMap request.
/// </summary>
public sealed class ConfigurationMapResponse
{
  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="configuration">Configuration map.</param>
  /// <param name="success">The result of the update.</param>
  public ConfigurationMapResponse(string configuration, bool success)
  {
    Success = success;
    // A null map is stored as an empty string so readers never need a null check.
    ConfigurationMapContents = configuration ?? string.Empty;
  }

  /// <summary>
  /// Gets whether the save was successful.
  /// </summary>
  public bool Success { get; }

  /// <summary>
  /// Gets the configuration map from the server.
  /// </summary>
  public string ConfigurationMapContents { get; }
}
