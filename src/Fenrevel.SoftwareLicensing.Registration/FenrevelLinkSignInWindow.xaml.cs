/*
 * Shows FenrevelLinkSignInViewModel in a window that closes itself when the view model raises
 * Exit.
 */
using System.Windows;

namespace Fenrevel.SoftwareLicensing.Registration;

public partial class FenrevelLinkSignInWindow : Window
{
    public FenrevelLinkSignInWindow(FenrevelLinkSignInViewModel viewModel)
    {
        Owner = this.GetDefaultOwner();
        viewModel.Exit += (_, _) => Close();
        DataContext = viewModel;
        InitializeComponent();
    }
}
