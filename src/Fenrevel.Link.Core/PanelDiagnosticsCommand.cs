/*
 * A diagnostics device command for one panel. When executed, it reads the panel's current IP
 * address, user code, port number and serial number into diagnostic settings. It pairs those
 * settings with a fresh results object in a workflow and shows a modal diagnostics window titled
 * with the panel name.
 */
using Fenrevel.Link.Core.ViewModels;
using Fenrevel.Localization;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.RennoVex.Core.PanelDiagnostics;
using Fenrevel.RennoVex.Wpf.PanelDiagnostics.ViewModels;
using Fenrevel.RennoVex.Wpf.PanelDiagnostics.Views;

namespace Fenrevel.Link.Core;

/// <summary>
/// Runs panel diagnostics.
/// </summary>
public sealed class PanelDiagnosticsCommand : DeviceCommand
{
  private readonly IDiagnostics _diagnostics;
  private readonly PanelViewModel _panel;

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="diagnostics">Device diagnostics.</param>
  /// <param name="panel">The panel.</param>
  public PanelDiagnosticsCommand(IDiagnostics diagnostics, PanelViewModel panel) : base(Resources.Run_Panel_Diagnostics, DeviceCommandType.Diagnostics)
  {
    _diagnostics = diagnostics;
    _panel = panel;
  }

  /// <inheritdoc />
  protected override void Execute()
  {
    var viewModel = new DiagnosticsWindowViewModel(new PanelDiagnosticsWorkflow(new PanelDiagnosticSettings(
      _diagnostics,
      _panel.IPAddress,
      _panel.UserCode,
      _panel.PortNumber,
      _panel.SerialNumber),
      new PanelDiagnosticResults()),
      _panel.Name);

    // ShowDialog blocks Execute until the window closes.
    new DiagnosticsWindow(viewModel).ShowDialog();
  }
}
