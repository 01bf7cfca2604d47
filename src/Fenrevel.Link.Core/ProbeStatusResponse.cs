using System.Globalization;
using Fenrevel.Panels.Common;

namespace Fenrevel.Link.Core;

/// <summary>
/// Probe status response.
/// </summary>
public sealed class ProbeStatusResponse
{
  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="state">State.</param>
  public ProbeStatusResponse(string state) => State = (ProbeState)int.Parse(state, CultureInfo.InvariantCulture);

  /// <summary>
  /// The probe state.
  /// </summary>
  public ProbeState State { get; }
}
