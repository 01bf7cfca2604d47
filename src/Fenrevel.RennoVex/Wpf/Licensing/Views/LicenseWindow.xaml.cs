/*
 * Binds the license view model to a window owned by the main window, and stops its timer when the
 * window unloads.
 */
using System.Windows;

namespace Fenrevel.RennoVex.Wpf.Licensing.Views;

public sealed partial class LicenseWindow
{
    public LicenseWindow(ViewModels.LicenseViewModel viewModel)
    {
        DataContext = viewModel;
        Owner = Application.Current.MainWindow;
        Unloaded += (_, _) => viewModel.UnloadCommand.Execute(null);
        InitializeComponent();
    }
}
