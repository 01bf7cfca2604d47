/*
 * Wraps a Panel model in a PanelViewModel and gives it a diagnostics command bound to that view
 * model.
 */
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.Link.Core.ViewModels;
using Fenrevel.Link.Core.Xml;

namespace Fenrevel.Link.Core;

/// <summary>
/// Creates panel view models.
/// </summary>
public sealed class PanelViewModelCreator : DeviceViewModelCreator
{
  /// <inheritdoc />
  public override DeviceViewModel Create(Device model, DeviceViewModel parent, IDiagnostics diagnostics)
  {
    // The cast throws if model is not a Panel.
    var panel = (Panel)model;
    var viewModel = new PanelViewModel(panel, parent);
    viewModel.Commands.Add(new PanelDiagnosticsCommand(diagnostics, viewModel));
    return viewModel;
  }
}
