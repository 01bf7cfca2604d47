/*
 * Shows RegistrationViewModel in a window that closes on Exit. Once the window has loaded, it
 * starts loading the available licenses, so the list fills in after the window appears.
 */
using System.Windows;

namespace Fenrevel.SoftwareLicensing.Registration;

internal sealed partial class RegistrationWindow : Window
{
    public RegistrationWindow(RegistrationViewModel viewModel)
    {
        Owner = this.GetDefaultOwner();
        DataContext = viewModel;
        viewModel.Exit += (_, _) => Close();
        Loaded += (_, _) => viewModel.LoadLicensesCommand?.Execute(null);
        InitializeComponent();
    }
}
