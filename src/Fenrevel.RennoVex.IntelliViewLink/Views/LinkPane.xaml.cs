/*
 * Code-behind for the link pane. The view model is set as DataContext before InitializeComponent,
 * so bindings see it from the start.
 */
using Fenrevel.RennoVex.IntelliViewLink.ViewModels;
using System.Windows.Controls;

namespace Fenrevel.RennoVex.IntelliViewLink.Views
{
    sealed partial class LinkPane : UserControl
    {
        public LinkPane(LinkPaneViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
