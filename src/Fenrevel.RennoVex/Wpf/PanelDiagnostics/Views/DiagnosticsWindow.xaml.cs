/*
 * Binds the diagnostics view model to the window and starts the diagnostic run as soon as the
 * window has loaded.
 */
using System.Windows;
using Fenrevel.RennoVex.Wpf.PanelDiagnostics.ViewModels;

namespace Fenrevel.RennoVex.Wpf.PanelDiagnostics.Views;

public sealed partial class DiagnosticsWindow
{
    public DiagnosticsWindow(DiagnosticsWindowViewModel viewModel)
    {
        DataContext = viewModel;
        Owner = this.GetDefaultOwner();
        Loaded += (_, _) => viewModel.RunCommand?.Execute(null);
        InitializeComponent();
    }
}
