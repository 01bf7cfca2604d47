/*
 * Renders the Counters reply as one counter element whose attributes are the counter names and
 * values, in list order.
 */
using System.Text;

namespace Fenrevel.Link.Core;

/// <summary>
/// Counter request.
/// </summary>

public sealed class CounterRequest
{
  /// <summary>
  /// The counter values.
  /// </summary>
  public List<Counter> Counters { get; } = new();

  /// <summary>
  /// Ctor.
  /// </summary>
  internal CounterRequest()
  {
  }

  internal string ToXml()
  {
    var result = new StringBuilder("<response method=\"Counters\">");
    result.Append("<counter");
    // Renames the Counter objects themselves, because attribute names cannot hold spaces. So
    // "Queue Depth" stays Queue_Depth afterwards.
    Counters.ForEach(c => c.Name = c.Name.Replace(' ', '_'));
    Counters.ForEach(c => result.Append($" {c.Name}=\"{c.Value}\""));
    result.Append("/>");
    result.Append("</response>");
    return result.ToString();
  }
}
