/*
 * Runs a user-started update check: sign-in dialog, license eligibility call, update lookup, then
 * either an update prompt or a status message. Both awaits use ConfigureAwait(false), so later
 * steps may run off the UI thread. That is why each window shown after the first await goes
 * through the application dispatcher.
 */
using Fenrevel.AutoUpdate;
using Fenrevel.Licensing;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Wpf;
using Fenrevel.Wpf.Controls;
using System;
using System.Windows;

namespace Fenrevel.RennoVex.Wpf.ProductUpdates
{
    /// <summary>
    /// Checks the AutoUpdate API for updates.
    /// </summary>
    public sealed class ManualUpdate : BindableBase
    {
        private readonly AutoUpdateClient _client;
        private readonly ILicenseServer _licenseServer;
        private readonly Action _exit;
        private readonly string? _productName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualUpdate"/> class.
        /// </summary>
        public ManualUpdate(AutoUpdateClient client, ILicenseServer licenseServer, Action exit)
        {
            _client = client;
            _licenseServer = licenseServer;
            _exit = exit;
            // Stays null when no properties are found for the licensed product. It serves as the
            // title of the status prompts.
            _productName = LicensedProductProperties.Get(licenseServer.LicensedProduct)?.Name;
        }

        #region Methods

        /// <summary>
        /// Checks for update.
        /// </summary>
        public async void CheckForUpdateAsync()
        {
            // Sign-in comes first. Any result other than SignedIn ends the check before the update
            // service is contacted.
            var fenrevelLinkSignInViewModel = new FenrevelLinkSignInViewModel(_licenseServer, true);
            // ShowDialog blocks until the sign-in window closes, so Result and the credentials are
            // read only after the user finishes.
            new FenrevelLinkSignInWindow(fenrevelLinkSignInViewModel).ShowDialog();
            if (fenrevelLinkSignInViewModel.Result != FenrevelLinkSignInResult.SignedIn)
            { return; }

            var canUpdateResult = await _client.CanUpdateAsync(_licenseServer.License, fenrevelLinkSignInViewModel.Username, fenrevelLinkSignInViewModel.Password).ConfigureAwait(false);
            // Only Failure stops here; any other result goes on to the update lookup.
            if (canUpdateResult.Result == CommunicationResult.Failure)
            {
                PromptUpdateStatus(canUpdateResult.Error);
                return;
            }

            var updateResult = await _client.CheckForUpdate().ConfigureAwait(false);
            // A null result and a result without a package both fall through to the no-update
            // message.
            if (updateResult?.PackageInfo != null)
            {
                // Invoke is synchronous, so the view model is disposed only after the prompt
                // dialog closes.
                using var viewmodel = new UpdatePromptViewModel(_client, updateResult.PackageInfo, _productName, _exit);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    return new UpdatePromptWindow(viewmodel).ShowDialog();
                });
            }
            else
            {
                PromptUpdateStatus(Localization.Resources.No_update_available_placeholder0_is_already_at_the_latest_version.FormatCurrentCulture(_productName));
            }
        }
        private void PromptUpdateStatus(string message)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                return Prompt.Show(message, _productName, PromptButtons.Ok());
            });
        }

        #endregion Methods
    }
}
