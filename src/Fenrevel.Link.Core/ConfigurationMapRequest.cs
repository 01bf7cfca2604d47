using System.Security;

namespace Fenrevel.Link.Core;

/// <summary>
/// Configuration request from the server.
/// </summary>
public sealed class ConfigurationMapRequest
{
  internal ConfigurationMapRequest(string name)
  {
  }

  /// <summary>
  /// Gets or sets the configuration map from the server.
  /// </summary>
  public string ConfigurationMap { get; set; } = string.Empty;

  /// <summary>
  ///   Gets or sets whether the save was successful.
  /// </summary>
  public bool Success { get; set; }

  /// <summary>
  /// Chooses the response method name the client switches on to report success or failure.
  /// </summary>
  private string SuccessState => Success switch
  {
    false => "ConfigurationSaveFailed",
    true => "ConfigurationSaved"
  };

  /// <summary>
  /// The map is escaped so markup in it stays text inside the response element.
  /// </summary>
  internal string ToXml() => $"<response method=\"{SuccessState}\">{SecurityElement.Escape(ConfigurationMap)}</response>";
}
