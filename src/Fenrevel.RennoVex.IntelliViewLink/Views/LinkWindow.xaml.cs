/*
 * Sets the link window's data context to the given view model before loading its XAML with
 * InitializeComponent.
 */
using System.Windows;
using Fenrevel.RennoVex.IntelliViewLink.ViewModels;

namespace Fenrevel.RennoVex.IntelliViewLink.Views
{
    internal sealed partial class LinkWindow : Window
    {
        public LinkWindow(LinkWindowViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
