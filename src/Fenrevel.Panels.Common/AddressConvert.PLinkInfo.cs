using Fenrevel.Panels.Configuration.PanelFlash;
using System;
using System.Globalization;

namespace Fenrevel.Panels.Common
{
    public static partial class AddressConvert
    {
        /// <summary>
        /// Reverses PLinkAddress: "DRV-50 3" gives Drv50 and 3, "#DRV-50" gives Drv50 and 0. False
        /// for a type name PLinkAddress does not write or an id that is not a number.
        /// </summary>
        public static bool PLinkInfoFromAddress(string address, out PLinkDeviceType pLinkType, out int id)
        {
            pLinkType = default;
            id = 0;
            var typeString = address ?? string.Empty;

            if (typeString.StartsWith(InternalDevicePrefix, StringComparison.Ordinal))
            {
                typeString = typeString.Substring(InternalDevicePrefix.Length);
            }
            else
            {
                var space = typeString.LastIndexOf(' ');
                if (space < 0 || !int.TryParse(typeString.Substring(space + 1), NumberStyles.None, CultureInfo.InvariantCulture, out id))
                {
                    return false;
                }

                typeString = typeString.Substring(0, space);
            }

            if (!_pLinkTypeNames.Reverse.Contains(typeString))
            {
                return false;
            }

            pLinkType = _pLinkTypeNames.Reverse[typeString];
            return true;
        }
    }
}
