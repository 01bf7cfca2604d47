using Fenrevel.Licensing;

namespace Fenrevel.AutoUpdate
{
    /// <summary>
    /// Holds information about the result of a call to <see cref="AutoUpdateClient.CheckForUpdate(bool)"/>.
    /// </summary>
    public sealed class AutoUpdateCheckForUpdateResult
    {

        /// <summary>
        /// The result of the call.
        /// </summary>
        public CommunicationResult Result { get; set; }

        /// <summary>
        /// If an update is available and not skipped, this holds the update information. Otherwise, it is <c>null</c>.
        /// </summary>
        public AutoUpdatePackageInfo? PackageInfo { get; set; }
    }
}
