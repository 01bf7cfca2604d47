namespace Fenrevel.Link.Core;

/// <summary>
/// Counter value.
/// </summary>
public sealed class Counter(string name, string value)
{
  /// <summary>
  /// Counter name.
  /// </summary>
  public string Name { get; set; } = name;

  /// <summary>
  /// Counter value.
  /// </summary>
  public string Value { get; set; } = value;
}
