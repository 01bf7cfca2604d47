using Fenrevel.AutoUpdate;

namespace Fenrevel.RennoVex.Wpf.ProductUpdates
{
    /// <summary>
    /// Checks the AutoUpdate API for updates.
    /// </summary>
    public static class StartupUpdate
    {
        /// <summary>
        /// Gets or sets a value indicating whether an update is available.
        /// </summary>
        public static bool UpdateAvailable { get; set; }

        #region Methods

        /// <summary>
        /// Checks for an avaialble update.
        /// </summary>
        public static void CheckForAvailaleUpdate(AutoUpdateClient client)
        {
            // Blocks the caller until the check completes. A faulted check surfaces here as an
            // AggregateException.
            var updateResult = client.CheckForUpdate(false).Result;
            if (updateResult.PackageInfo != null)
            {
                UpdateAvailable = true;
                var viewModel = new StartUpUpdateViewModel(updateResult, client);
                // Show is non-modal, so startup continues while the notice stays open.
                // UpdateAvailable is already set by then.
                new StartUpUpdateWindow(viewModel).Show();
            }
        }

        #endregion Methods
    }
}
