/*
 * Shows a window bound to the given view model, and closes it when that view model raises Exit.
 */
using System.Windows;

namespace Fenrevel.SoftwareLicensing.Registration;

internal partial class OfflineRegistrationWindow : Window
{
    public OfflineRegistrationWindow(OfflineRegistrationViewModel viewModel)
    {
        Owner = this.GetDefaultOwner();

        viewModel.Exit += (_, _) => Close();
        DataContext = viewModel;
        InitializeComponent();
    }
}
