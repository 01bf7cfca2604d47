/*
 * Finds a device type from a serial number by cutting the serial down to a part number and looking
 * that up in a fixed table. IsPanel checks the result against a set of panel types. Part numbers
 * not in the table give the enum's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Panels.Common
{
    public static class PanelSerialNumber
    {
        /// <summary>
        /// Keys match case-sensitively, which is why GetPartNumber upper-cases its result.
        /// </summary>
        private static Dictionary<string, ObjectTypeId> PartNumberTypeMapping { get; } 
            = new Dictionary<string, ObjectTypeId>()
        {
            // A series
            { "AFC50", ObjectTypeId.Afc50 },
            { "AFC100", ObjectTypeId.Afc100 },
            { "AFC1000", ObjectTypeId.Afc1000 },
            // IPA
            { "IPA60", ObjectTypeId.Ipa60 },
            { "IPA100", ObjectTypeId.Ipa100 },
            { "IPA4000", ObjectTypeId.Ipa4000 },
            // IPX 
            { "IPX4000", ObjectTypeId.Ipa4000 },
            { "ARC100", ObjectTypeId.Arc100 },
            { "PFC4064", ObjectTypeId.Pfc4064 },
            { "GTSA7", ObjectTypeId.Gtsa7 }
        };

        public static ObjectTypeId GetDeviceType(string serialNumber)
        {
            var partNumber = GetPartNumber(serialNumber);
            return GetDeviceTypeByPartNumber(partNumber);
        }

        public static ObjectTypeId GetDeviceTypeByPartNumber(string partNumber)
        {
            // A null part number is looked up as empty text, so it gets the default type instead
            // of throwing.
            return PartNumberTypeMapping.GetValueOrDefault(partNumber ?? string.Empty);
        }

        public static string GetPartNumber(string serialNumber)
        {
            if (serialNumber.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // The length passed to TrimLength is the serial length minus 9 for serials starting
            // with GTSA7 in any case, and minus 7 otherwise, never below zero; for example, a
            // 14-character serial gives 7.
            var length = serialNumber.StartsWith("GTSA7", 
                StringComparison.OrdinalIgnoreCase) ? 9 : 7;
            var result = serialNumber.TrimLength(Math.Max(0, serialNumber.Length - length)).ToUpperInvariant();
            return result;
        }

        public static bool IsPanel(string serialNumber)
        {
            return GetDeviceType(serialNumber).IsPanel();
        }
    }

    public static class PanelSerialNumberExtensions
    {
        /// <summary>
        /// SLD400 counts as a panel here even though no table key maps to it.
        /// </summary>
        public static bool IsPanel(this ObjectTypeId source)
        {
            return source.In(
                ObjectTypeId.Ipa60,
                ObjectTypeId.Ipa100,
                ObjectTypeId.Ipa4000,
                ObjectTypeId.Gtsa7,
                ObjectTypeId.Afc50,
                ObjectTypeId.Afc100,
                ObjectTypeId.Afc1000,
                ObjectTypeId.Arc100,
                ObjectTypeId.Pfc4064,
                ObjectTypeId.SLD400);
        }
    }
}
