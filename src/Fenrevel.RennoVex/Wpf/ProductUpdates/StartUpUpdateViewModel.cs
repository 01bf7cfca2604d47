/*
 * Builds the startup notice for an available update and the window that shows it. Constructing the
 * view model also marks that package as skipped on the client. The window hides itself whenever it
 * loses activation.
 */
using Fenrevel.AutoUpdate;
using Fenrevel.Wpf;
using Fenrevel.Localization;
using Fenrevel.Core.Extensions;
using System;
using System.Windows.Controls;
using System.Windows;

namespace Fenrevel.RennoVex.Wpf.ProductUpdates
{
    internal sealed class StartUpUpdateViewModel : BindableBase
    {
        public StartUpUpdateViewModel(AutoUpdateCheckForUpdateResult updateResult, AutoUpdateClient client)
        {
            // Callers must pass a result whose PackageInfo is non-null. The latest version fills
            // placeholders 0 and 2.
            Version latestVersion = updateResult.PackageInfo!.Version;
            ProductCheckPrompt = Localization.Resources.Version_placeholder0_is_available_You_are_using_version_placeholder1_Check_for_Update_to_upgrade_to_version_placeholder2.FormatCurrentCulture(latestVersion, client.AppVersion, latestVersion);
            client.SkipUpdate(updateResult.PackageInfo);
        }

        public string ProductCheckPrompt { get; }
    }

    internal partial class StartUpUpdateWindow : Window
    {
        public StartUpUpdateWindow(StartUpUpdateViewModel viewModel)
        {
            DataContext = viewModel;
            Deactivated += (_, _) => Hide();
            InitializeComponent();
        }
    }
}
