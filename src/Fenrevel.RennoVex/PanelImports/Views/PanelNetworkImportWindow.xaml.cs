/*
 * Code-behind for the network import window, bound to its view model. When the view model raises
 * Exit, the window lifts its CancelClosing guard and closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Fenrevel.Localization;
using Fenrevel.RennoVex.PanelImports.ViewModels;
using Fenrevel.Wpf.Behaviors;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.RennoVex.PanelImports.Views;

/// <summary>
/// Interaction logic for PanelNetworkImportWindow.xaml
/// </summary>
public sealed partial class PanelNetworkImportWindow
{
    public PanelNetworkImportWindow(PanelNetworkImportWindowViewModel viewModel)
    {
        DataContext = viewModel;
        Owner = this.GetDefaultOwner();
        viewModel.Exit += (_, _) =>
        {
            // AllowClose has to be true before Close runs, or the CancelClosing behavior may hold
            // the window open.
            this.GetBehavior<CancelClosing>().AllowClose = true;
            Close();
        };
        
        InitializeComponent();
    }
}
