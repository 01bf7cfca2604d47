/*
 * Code-behind for a panel import window bound to its view model, which closes itself when the view
 * model raises PanelImportSaved.
 */
using System.Windows;
using Fenrevel.RennoVex.PanelImports.ViewModels;
using Fenrevel.Wpf.Behaviors;

namespace Fenrevel.RennoVex.PanelImports.Views;

/// <summary>
/// Interaction logic for PanelImportWindow.xaml
/// </summary>
public sealed partial class PanelImportWindow
{
    public PanelImportWindow(PanelImportWindowViewModel viewModel)
    {
        DataContext = viewModel;

        viewModel.PanelImportSaved += (_, _) =>
        {
            // AllowClose is set before Close so that the CancelClosing behavior lets this close go
            // through.
            this.GetBehavior<CancelClosing>().AllowClose = true;
            Close();
        };

        Owner = this.GetDefaultOwner();

        InitializeComponent();
    }
}
