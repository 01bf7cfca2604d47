/*
 * Code-behind for the properties pane view, bound to the view model it receives.
 */
using System.Windows.Controls;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;

namespace Fenrevel.RennoVex.Wpf.Properties.Controls;

internal sealed partial class PropertiesPane
{
    public PropertiesPane(PropertiesPaneViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
