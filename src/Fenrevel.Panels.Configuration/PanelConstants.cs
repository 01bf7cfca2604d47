/*
 * Fixed count and address limits for panel devices.
 */
namespace Fenrevel.Panels.Configuration
{
    internal static class PanelConstants
    {
        public const int LargePanelPLinkDeviceMax = 128;
        public const int SmallPanelPLinkDeviceMax = 64;
        public const int RestrictedPanelPLinkDeviceMax = 32;
        // plink addresses are 5 bits
        public const int IndividualExternalPLinkDeviceMax = 31;

        /// <summary>
        /// The same 31 as IndividualExternalPLinkDeviceMax, typed as byte rather than int.
        /// </summary>
        public const byte HighestAllowedPLinkAddress = 31;

        public const int DialerLimit = 1;

        public const int Nce1000Limit = 31;

        public const int Ncf1000Limit = 31;
    }
}
