using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Fenrevel.Licensing;
using Fenrevel.Localization;

namespace Fenrevel.AutoUpdate
{
    /// <summary>
    /// Provides functionality to check for and install software updates.
    /// </summary>
    public sealed class AutoUpdateClient
    {
        public AutoUpdateClient(string packageName) :
            this(Assembly.GetEntryAssembly()!, packageName)
        {
        }

        /// <summary>
        /// Creates a new <see cref="AutoUpdateClient"/> for the specified application and package.
        /// </summary>
        /// <param name="applicationAssembly">The entry <see cref="Assembly"/> of the application.</param>
        /// <param name="packageName">The name of the update package.</param>
        public AutoUpdateClient(Assembly applicationAssembly, string packageName) :
            this(applicationAssembly.GetName().Version!, packageName)
        {
        }

        public AutoUpdateClient(LicensedProducts licensedProducts) :
            this(Assembly.GetEntryAssembly()!, PackageNames.FromLicensedProducts(licensedProducts))
        {
        }

        /// <summary>
        /// Creates a new <see cref="AutoUpdateClient"/> for the specified version and package.
        /// </summary>
        /// <param name="appVersion">The version of the application.</param>
        /// <param name="packageName">The name of the update package.</param>
        public AutoUpdateClient(Version appVersion, string packageName)
        {
            AppVersion = appVersion;
            PackageName = packageName;
            Directory.CreateDirectory(UpdatePath);
        }

        private Dispatcher? UiDispatcher { get; set; }

        /// <summary>
        /// Raised when an update package is available.
        /// </summary>
        public event EventHandler<UpdateAvailableEventArgs>? UpdateAvailable;

        /// <summary>
        /// Gets or sets the <see cref="Licensing.Hosts"/> where update packages can be fetched from.This property is static
        /// and affects all licensing and update operations in the application.
        /// </summary>
        public static Hosts Host
        {
            get => Client.Host;
            set => Client.Host = value;
        }

        /// <summary>
        /// Gets the host name of the current connection, based on the <see cref="Host"/> property. This property is
        /// static and affects all licensing and update operations in the application.
        /// </summary>
        public static string HostName => Client.HostName;

        /// <summary>
        /// Gets a nicely formatted string describing the host, based on the <see cref="Host"/> property. This property is
        /// static and affects all licensing and update operations in the application.
        /// </summary>
        public static string HostDescription => Client.HostDescription;

        /// <summary>
        /// The version of the running application.
        /// </summary>
        public Version? AppVersion { get; set; }

        /// <summary>
        /// The name of the update package.
        /// </summary>
        public string? PackageName { get; set; }

        private string UpdatePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Resources.Fenrevel, Resources.Updates);
            }
        }

        /// <summary>
        /// Starts checking for updates and raises the <see cref="UpdateAvailable"/> event if an update is found. Checks
        /// are done initially and every 24 hours after.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token to stop checking for updates.</param>
        /// <remarks>
        /// This method requires a WPF application. Call it after showing the main window in your application.
        /// </remarks>
        /// <example>
        /// <code>
        /// var updateClient = new AutoUpdateClient("PackageName");
        /// updateClient.UpdateAvailable += (o, ev) =>
        /// {
        ///     // Show ev.NewVersion
        ///     // ...
        /// };
        /// Task.Factory.StartNew(() => updateClient.StartAsync(App.UpdateCheckerTokenSource.Token), TaskCreationOptions.LongRunning);
        /// </code>
        /// </example>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            UiDispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    var checkResult = await CheckForUpdate(false);
                    if (checkResult?.PackageInfo != null)
                    {
                        UiDispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateAvailable?.Invoke(this, new UpdateAvailableEventArgs { CurrentVersion = AppVersion, NewVersion = checkResult.PackageInfo.Version, PackageInfo = checkResult.PackageInfo });
                        }), DispatcherPriority.Normal);
                    }
                    await Task.Delay(TimeSpan.FromDays(1), cancellationToken).ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException)
            {
                // NOTE: StartAsync is most likely called as a no awaited task. When the application
                // is shut down, SHOULD the client registered a cancellation token, we will get an
                // (ignorable) TaskCanceledException when the app is shutting down. The caller can
                // then continue the task, or put a try/catch around the call.
            }
        }

        /// <summary>
        /// The skipped update package is excluded when checking for updates, i.e. there is no reminder of skipped updates.
        /// </summary>
        /// <param name="packageInfo">The package to skip update</param>
        public void SkipUpdate(AutoUpdatePackageInfo packageInfo)
        {
            File.WriteAllText(GetSkipFilePath(), packageInfo.Version!.ToString());
        }

        /// <summary>
        /// Checks for an update without raising the <see cref="UpdateAvailable"/> event.
        /// </summary>
        /// <returns>Information about the available update, if any.</returns>
        public Task<AutoUpdateCheckForUpdateResult> CheckForUpdate()
        {
            return CheckForUpdate(true);
        }

        /// <summary>
        /// Checks for an update without raising the <see cref="UpdateAvailable"/> event, and optionally include skipped versions.
        /// </summary>
        /// <returns>Information about the available update, if any.</returns>
        public async Task<AutoUpdateCheckForUpdateResult> CheckForUpdate(bool includeSkipped)
        {
            var rval = new AutoUpdateCheckForUpdateResult();
            using var client = new Client();
            var result = await client.AutoUpdateGetMetadataAsync(PackageName!).ConfigureAwait(false);
            rval.Result = result.Result;
            if (result.Result == CommunicationResult.Success && result.Version > AppVersion)
            {
                if (includeSkipped || (result.Version != GetSkipVersion()))
                {
                    rval.PackageInfo = new AutoUpdatePackageInfo
                    {
                        PackageName = result.PackageName,
                        PackageLength = result.PackageLength,
                        Version = result.Version,
                        InstallFile = result.InstallFile,
                        InstallArgs = result.InstallArgs,
                        ReleaseNotesRtf = result.ReleaseNotesRtf
                    };
                }
            }

            return rval;
        }

        /// <summary>
        /// Check if a user has permission to update a specific package with a specific license.
        /// </summary>
        /// <param name="license">License to update</param>
        /// <param name="userName">User to update license with</param>
        /// <param name="password">Password of the user</param>
        /// <returns>The result of the check, or <c>null</c> if the request was cancelled.</returns>
        public async Task<AutoUpdateCanUpdateResult?> CanUpdateAsync(SoftwareLicense license, string userName, string password)
        {
            AutoUpdateCanUpdateResult? rval = null;
            try
            {
                using var client = new Client();
                rval = await client.AutoUpdateCanUpdateAsync(license, userName, password).ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
            }
            return rval;
        }

        /// <summary>
        /// Downloads and installs an update provided by <see cref="CheckForUpdate(bool)"/> or
        /// <see cref="CheckForUpdate()"/>.
        /// </summary>
        /// <param name="packageInfo">The package information that should be downloaded.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the download.</param>
        /// <param name="progressChanged">A progress indicator.</param>
        /// <returns></returns>
        /// <remarks>
        /// This method requires a WPF application. Call it after showing the main window in your application.
        /// </remarks>
        public Task DownloadAndInstallAsync(AutoUpdatePackageInfo packageInfo,
            CancellationToken cancellationToken, HttpContentExtensions.ProgressChangedDelegate progressChanged)
        {
            return DownloadAndInstallAsync(packageInfo, cancellationToken, progressChanged, null);
        }

        /// <summary>
        /// Downloads and installs an update provided by <see cref="CheckForUpdate(bool)"/> or
        /// <see cref="CheckForUpdate()"/>.
        /// </summary>
        /// <param name="packageInfo">The package information that should be downloaded.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the download.</param>
        /// <param name="progressChanged">A progress indicator.</param>
        /// <param name="shutdownAction">An action to call if the software needs to shutdown to proceed with update.</param>
        /// <remarks>
        /// This method requires a WPF application. Call it after showing the main window in your application.
        /// </remarks>
        public async Task DownloadAndInstallAsync(AutoUpdatePackageInfo packageInfo,
            CancellationToken cancellationToken, HttpContentExtensions.ProgressChangedDelegate? progressChanged, Action? shutdownAction)
        {
            UiDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                // Download package
                using var client = new Client();
                var result = await client.AutoUpdateGetDataAsync(packageInfo.PackageName!, cancellationToken,
                    (cl, db) =>
                    {
                        var contentLengthClean = cl == long.MaxValue ? packageInfo.PackageLength : cl;
                        UiDispatcher.InvokeAsync(() =>
                        {
                            progressChanged?.Invoke(contentLengthClean, db);
                        });
                    }).ConfigureAwait(false);

                if (result is { Result: CommunicationResult.Success })
                {
                    var zipFileName = Path.Combine(UpdatePath, $"{packageInfo.PackageName}.zip");
                    var folderName = Path.Combine(UpdatePath, packageInfo.PackageName!);

                    // Delete folder if it exists so we can update existing files
                    if (Directory.Exists(folderName))
                    {
                        Directory.Delete(folderName, true);
                    }

                    // Save package to the update folder as .zip, to then be extracted there.
                    await File.WriteAllBytesAsync(zipFileName, result.PackageData!, cancellationToken)
                        .ConfigureAwait(false);
                    ZipFile.ExtractToDirectory(zipFileName, folderName);
                    File.Delete(zipFileName);

                    // Start installer
                    System.Diagnostics.Process.Start(
                        new System.Diagnostics.ProcessStartInfo(Path.Combine(folderName,
                            packageInfo.InstallFile!), packageInfo.InstallArgs)
                        { UseShellExecute = true, Verb = "runas" });

                    // Shutdown application
                    UiDispatcher.InvokeAsync(() =>
                    {
                        if (shutdownAction != null)
                        {
                            shutdownAction();
                        }
                        else
                        {
                            Application.Current.Shutdown();
                        }
                    });
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        private Version? GetSkipVersion()
        {
            var filePath = GetSkipFilePath();
            if (!File.Exists(filePath))
            {
                return null;
            }
            if (!Version.TryParse(File.ReadAllText(filePath), out var ver))
            {
                return null;
            }
            return ver;
        }

        private string GetSkipFilePath()
        {
            return Path.Combine(UpdatePath, $"{PackageName}.txt");
        }
    }
}
