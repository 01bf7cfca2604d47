using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Fenrevel.Localization;
using Fenrevel.RennoVex.PanelImports.ViewModels;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.RennoVex.PanelImports.Views;

/// <summary>
/// Interaction logic for PanelImportsWindow.xaml
/// </summary>
public sealed partial class PanelImportsWindow
{
    /// <summary>
    /// Subscriptions and ownership are set before InitializeComponent, so errors during setup are
    /// already shown over this window.
    /// </summary>
    public PanelImportsWindow(PanelImportsWindowViewModel viewModel)
    {
        DataContext = viewModel;
        Owner = this.GetDefaultOwner();

        viewModel.Error += (_, error) => Prompt.Show(this, error, Fenrevel.Localization.Resources.Error);

        InitializeComponent();

        // A button with a Command never closes a dialog, so Import and Cancel run their commands here; Cancel then closes through IsCancel.
        ImportButton.Click += (_, _) => { if (viewModel.SaveCommand.Execute(null)) Close(); };
        CancelButton.Click += (_, _) => viewModel.CancelCommand.Execute(null);
        Drop += (_, e) => { if (e.Data.GetData(DataFormats.FileDrop) is string[] files && viewModel.DropCommand.CanExecute(files)) viewModel.DropCommand.Execute(files); };

        // Keeps the newest panel in view; only additions scroll, removals and resets do not.
        PanelItemsControl.ItemContainerGenerator.ItemsChanged += (_, e) =>
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                PanelsScrollViewer.ScrollToBottom();
            }
        };
    }
}
