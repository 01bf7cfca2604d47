using System.Windows;

namespace Fenrevel.SoftwareLicensing.Registration;

internal partial class OfflineRegistrationWindow : Window
{
    public OfflineRegistrationWindow(OfflineRegistrationViewModel viewModel)
    {
        // The owner is looked up but not assigned, so this window has no owner.
        _ = this.GetDefaultOwner();

        viewModel.Exit += (_, _) => Close();
        DataContext = viewModel;
        InitializeComponent();
    }
}
