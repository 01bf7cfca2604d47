using System.Runtime.CompilerServices;

namespace Fenrevel.SoftwareLicensing.Registration;

/// <summary>
/// Hands Registration's offline-license installer (a WPF file dialog) to the WPF-free LicenseServer when this assembly loads.
/// </summary>
internal static class OfflineLicenseInstall
{
    [ModuleInitializer]
    internal static void Initialize() => LicenseServer.ApplyOfflineLicense = Registration.ApplyOfflineLicense;
}
