using Fenrevel.Licensing;
using Fenrevel.SoftwareLicensing.Registration;

namespace Fenrevel.RennoVex.Core.Licensing
{
    /// <summary>
    /// Monitors a connection count for a license server server.
    /// </summary>
    /// <typeparam name="T">The license enum</typeparam>
    public sealed class TrackedConnectionCount<T> : ITrackedConnectionCount<T>
        where T : Enum
    {
        /// <summary>
        /// Subscribed in the constructor; Dispose has to run to release this instance from the
        /// server's event.
        /// </summary>
        private readonly LicenseServer _licenseServer;
        private readonly T _feature;
        private int _count;

        public TrackedConnectionCount(LicenseServer licenseServer, T feature)
        {
            _licenseServer = licenseServer;
            _licenseServer.LicenseUpdated += OnLicenseUpdated;
            _feature = feature;
            // Primes the count from the current license. _count starts at 0, so an initial count
            // of 0 raises no event.
            OnLicenseUpdated(_licenseServer, _licenseServer.License);
        }

        public event EventHandler<T> CountChanged;

        public int? Count
        {
            get => _count;
            private set
            {
                // Fires only on a real change, so repeated license updates with the same count
                // stay silent.
                if (value.HasValue && _count != value.Value)
                {
                    _count = value.Value;
                    CountChanged?.Invoke(this, _feature);
                }
            }
        }

        /// <summary>
        /// Ensure that LicenseUpdated is disconnected
        /// </summary>
        public void Dispose()
        {
            _licenseServer.LicenseUpdated -= OnLicenseUpdated;
        }

        /// <summary>
        /// invokes the CountChanged event if the value changes
        /// </summary>
        private void OnLicenseUpdated(object sender, SoftwareLicense license)
        {
            // Reads the server's current License rather than the license argument, then casts the
            // count to int.
            Count = (int)_licenseServer.License.ObjectCount(_feature);
        }
    }
}
