using System;

namespace Fenrevel.AutoUpdate
{
    /// <summary>
    /// Event argument raised when an update package is available.
    /// </summary>
    public sealed class UpdateAvailableEventArgs
    {

        /// <summary>
        /// The version of the running application.
        /// </summary>
        public Version? CurrentVersion { get; set; }

        /// <summary>
        /// The version of the new package.
        /// </summary>
        public Version? NewVersion { get; set; }

        /// <summary>
        /// Information about the new package.
        /// </summary>
        public AutoUpdatePackageInfo? PackageInfo { get; set; }
    }
}
