/*
 * Hosts the docked configuration layout. The window uses the configuration view model as its
 * DataContext, loads the default pane layout when it first loads, and hides instead of closing, so
 * the same instance can be shown again.
 */
using Fenrevel.Link.Core;
using Fenrevel.RennoVex.IntelliViewLink.ViewModels;
using Fenrevel.RennoVex.Wpf;
using Fenrevel.Wpf;
using System.ComponentModel;
using System.Windows;

namespace Fenrevel.RennoVex.IntelliViewLink.Views
{
    sealed partial class ConfigurationWindow : Window, IConfigurationWindow
    {
        internal ConfigurationWindow(ConfigurationViewModel viewModel, AppView appView)
        {
            DataContext = viewModel;
            viewModel.Hide += (_, __) => Hide();

            Loaded += (_, __) => appView.LoadDefault();

            Closing += (object sender, CancelEventArgs e) =>
            {
                e.Cancel = true;
                Hide();
            };

            InitializeComponent();

            // Dock exists only after InitializeComponent, so binding and locking the layout have
            // to come after it.
            appView.Bind(Dock);
            DockingManagerProperties.SetIsLayoutLocked(Dock, true);
        }

        void IConfigurationWindow.ForceShow()
        {
            Show();
        }
    }
}
