/*
 * Converts between compact unique-id strings for panel objects, such as "3D5", "3P5-12-1" or
 * "ZN7", and slash-separated URI suffixes built from device display names, such as "/<name>
 * 5/12.1" or "/#Zone/7". ParseUniqueId splits an id into its type and numbers, and ToUri formats
 * them through PLinkAddress and PointAddress. ToUniqueId goes the other way: it splits the URI on
 * '/' and rebuilds the id through PLinkUniqueId and PointUniqueId. The scanners ParseDigit and
 * ParseChar share one ref index, so each call starts where the previous match ended.
 */
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Fenrevel.Panels.Common
{
    public static partial class AddressConvert
    {
        /// <summary>
        /// Stands in for the device segment of zone URIs; ToUniqueId compares the first segment
        /// against this exact, case-sensitive text.
        /// </summary>
        public static readonly string ZoneSegment = "#Zone";
        public static readonly string ZoneSegmentName = "Zones"; // Zone List name

        /// <summary>
        /// Starts the segment of a device whose id is 0 or 255; ZoneSegment begins with the same
        /// character.
        /// </summary>
        private const string InternalDevicePrefix = "#";
        /// <summary>
        /// Gives each known device type the display name written as the first URI segment.
        /// </summary>
        private static readonly BidirectionalDictionary<PLinkDeviceType, string> _pLinkTypeNames;

        static AddressConvert()
        {
            _pLinkTypeNames = new BidirectionalDictionary<PLinkDeviceType, string>
            {
            { PLinkDeviceType.LcdAnnunciator2X16, "RA-6075" },
            { PLinkDeviceType.FenrevelDact, "UD-1000" },
            { PLinkDeviceType.SlcLoop, "SLCE-127" },
            { PLinkDeviceType.Gen2SlcLoop,"PAD-SLCE" },
            { PLinkDeviceType.PwrSupply, "PWR-4" },
            { PLinkDeviceType.Pfc6500IntPowerSupply, "PWR-10" },
            { PLinkDeviceType.Pfc6006Smp, "PWR-8" },
            { PLinkDeviceType.ClassACard, "CA-6075" },
            { PLinkDeviceType.Ca6500ClassACard, "CA-6500" },
            { PLinkDeviceType.LcdAnnunciator4X40, "RA-6500" },
            { PLinkDeviceType.Psn1000PowerSupply, "PSN-1000" },
            { PLinkDeviceType.IPDialer, "IP Dialer" },
            { PLinkDeviceType.Drv50, "DRV-50" },
            { PLinkDeviceType.Rly5, "RLY-5" },
            { PLinkDeviceType.Led16, "LED-16" },
            { PLinkDeviceType.Fcb1000, "FCB-1000" },
            { PLinkDeviceType.Spg1000, "SPG-1000" },
            { PLinkDeviceType.Fib1000, "FIB-1000" },
            { PLinkDeviceType.Mc1000HostSide, "MC-1000" },
            { PLinkDeviceType.Mc1000ClientSide, "MC-1000C" },
            { PLinkDeviceType.Pfc4064IntPowerSupply, "PWR-5" },
            { PLinkDeviceType.LcdAnnunciator4X20, "RA-4064" },
            { PLinkDeviceType.ConvIdc6, "IDC-6" },
            { PLinkDeviceType.InsPv, "Ins-Pv" },
            { PLinkDeviceType.AesInterface, "AES Interface" },
            { PLinkDeviceType.Ud2000Dact, "UD-2000" },
            { PLinkDeviceType.PseudoPoint, "PseudoPoint" },
            { PLinkDeviceType.Nce1000, "NCE-1000" },
            { PLinkDeviceType.Ncf1000, "NCF-1000" },
            { PLinkDeviceType.DistributedAmpSingleChannel, "SCA" },            
            { PLinkDeviceType.DistributedAmpDualChannel, "DCA" },
            { PLinkDeviceType.IntegratedAmplifier, "Integrated Amplifier" },
            { PLinkDeviceType.Rm1000, "RM-1000" },
            { PLinkDeviceType.Vm1000, "VM-1000" },
            { PLinkDeviceType.Fft1000, "FFT-1000" },
            { PLinkDeviceType.Psk1000, "PSK-1000" },
            { PLinkDeviceType.Scui1000, "SCUI-1000" }
        };
        }

        /// <summary>
        /// Consumes the id left to right: digits for the device type, then 'D' or 'P', then digits
        /// for the device id, then optionally '-' and a point number, then '-' and a sub-point
        /// number. The deepest part reached picks the result: "3D5-12-1" is SubPoint (3, 5, 12, 1),
        /// "3P5-12" is Point, "3D5-12" is PLinkHardware and "3D5" is PLinkModule. Text after the
        /// last matched part is not checked, and ids that stop early, such as "PANEL", "" or
        /// "3D5-", stay Panel.
        /// </summary>
        public static UniqueIdType ParseUniqueId(string uniqueId, out int pLinkType, out int pLinkId, out int pointId, out int subPointId)
        {
            var type = UniqueIdType.Panel;
            var parseIndex = 0;
            pLinkType = 0;
            pLinkId = 0;
            pointId = 0;
            // Stays -1 unless a second '-' follows the point number; a '-' with no digits after it
            // leaves 0.
            subPointId = -1;

            // Panel is just PANEL
            if (ParseDigit(uniqueId, ref parseIndex, out pLinkType))
            {
                // The 'P' test only runs when 'D' failed, and it runs at the same index because a
                // failed ParseChar does not advance. isDevice later separates PLinkHardware from
                // Point.
                var isDevice = ParseChar(uniqueId, ref parseIndex, 'D');
                if (isDevice || ParseChar(uniqueId, ref parseIndex, 'P'))
                {
                    if (ParseDigit(uniqueId, ref parseIndex, out pLinkId))
                    {
                        if (ParseChar(uniqueId, ref parseIndex, '-'))
                        {
                            if (ParseDigit(uniqueId, ref parseIndex, out pointId))
                            {
                                if (ParseChar(uniqueId, ref parseIndex, '-'))
                                {
                                    if (ParseDigit(uniqueId, ref parseIndex, out subPointId))
                                    {
                                        type = UniqueIdType.SubPoint;
                                    }
                                }
                                else
                                {
                                    type = isDevice ? UniqueIdType.PLinkHardware : UniqueIdType.Point;
                                }
                            }
                        }
                        else
                        {
                            type = UniqueIdType.PLinkModule;
                        }
                    }
                }
            }
            else if (ParseChar(uniqueId, ref parseIndex, 'Z') && ParseChar(uniqueId, ref parseIndex, 'N'))
            {
                if (ParseDigit(uniqueId, ref parseIndex, out pointId))
                {
                    type = UniqueIdType.Zone;
                }
            }

            return type;
        }

        /// <summary>
        /// Splits on the first '.', keeping the last digit run before it as the point and after it
        /// as the sub-point. Any other character, including a second '.', clears both buffers. So
        /// "12.3" gives 12 and 3, "Point 12" gives 12 and -1, and "abc" returns false with 0 and
        /// -1. A reset after a '.' stays in sub-point mode, so later digits only fill the sub-point
        /// and the call returns false.
        /// </summary>
        public static bool PointInfoFromAddress(string uriAddress, out int pointId, out int subPointId)
        {
            bool result = false;

            StringBuilder pId = new StringBuilder();
            StringBuilder spId = new StringBuilder();
            bool scanningPID = false;

            foreach (char c in uriAddress)
            {
                if (Char.IsDigit(c))
                {
                    if (scanningPID == false)
                    {
                        pId.Append(c);
                    }
                    else
                    {
                        spId.Append(c);
                    }
                }
                else if (c == '.' && scanningPID == false)
                {
                    scanningPID = true;
                }
                else
                {

                    pId.Clear();
                    spId.Clear();
                }
            }

            if (String.IsNullOrEmpty(pId.ToString()) == false)
            {
                result = true;
                // A digit run too long for int makes int.Parse throw OverflowException.
                pointId = int.Parse(pId.ToString(), CultureInfo.InvariantCulture);

                if (String.IsNullOrEmpty(spId.ToString()) == false)
                {
                    subPointId = int.Parse(spId.ToString(), CultureInfo.InvariantCulture);
                }
                else
                {
                    subPointId = -1;
                }
            }
            else
            {
                pointId = 0;
                subPointId = -1;
            }

            return result;
        }

        public static string ToUri(string uniqueId)
        {
            // Arguments are evaluated left to right, so the out values from ParseUniqueId are set
            // before the later arguments read them.
            return ToUri(ParseUniqueId(uniqueId, out int pLinkType, out int pLinkId, out int pointId, out int subPointId),
                (PLinkDeviceType)(byte)pLinkType,
                pLinkId,
                pointId,
                subPointId);
        }

        /// <summary>
        /// The device types give only the device segment, Point and SubPoint add a point segment,
        /// and Zone gives "/#Zone/&lt;pointId&gt;". Panel, or any type not listed, gives an empty
        /// string. For example, id 2, point 12 and sub-point 1 give "/&lt;name&gt; 2/12.1"; with id
        /// 0 or 255 they give "/#&lt;name&gt;/12.1".
        /// </summary>
        public static string ToUri(UniqueIdType type, PLinkDeviceType pLinkType, int pLinkId, int pointId, int subPointId)
        {
            var result = string.Empty;

            // PointAddress would also drop a negative sub-point, so this only keeps the type
            // consistent with the output.
            if (type == UniqueIdType.SubPoint && subPointId < 0)
            {
                type = UniqueIdType.Point;
            }

            switch (type)
            {
                case UniqueIdType.PLinkModule:
                case UniqueIdType.PLinkHardware:
                    result = string.Format(CultureInfo.InvariantCulture, "/{0}", PLinkAddress(pLinkType, pLinkId));
                    break;

                case UniqueIdType.Point:
                    result = string.Format(CultureInfo.InvariantCulture, "/{0}/{1}", PLinkAddress(pLinkType, pLinkId), PointAddress(pointId));
                    break;

                case UniqueIdType.SubPoint:
                    result = string.Format(CultureInfo.InvariantCulture, "/{0}/{1}", PLinkAddress(pLinkType, pLinkId), PointAddress(pointId, subPointId));
                    break;
                case UniqueIdType.Zone:
                    result = string.Format(CultureInfo.InvariantCulture, "/{0}/{1}", ZoneSegment, pointId);
                    break;
            }

            return result;
        }

        public static string ToUniqueId(string uriSuffix)
        {
            return ToUniqueId(uriSuffix, SignalTypeId.Unknown);
        }

        /// <summary>
        /// Drops the first character (the leading '/') and lets the segment count choose the form.
        /// One segment gives "&lt;type&gt;D&lt;id&gt;". Two segments give
        /// "&lt;type&gt;P&lt;id&gt;-&lt;point&gt;", with "-&lt;sub&gt;" added when there is a
        /// sub-point. "/#Zone/&lt;n&gt;" gives "ZN&lt;n&gt;-SMKCTRLPROOF". An empty suffix, a
        /// segment that does not resolve, a lone "/#Zone" or three or more segments all leave
        /// "PANEL".
        /// </summary>
        public static string ToUniqueId(string uriSuffix, SignalTypeId signalType)
        {
            var result = "PANEL";

            if (uriSuffix.Length > 0)
            {
                var splits = uriSuffix.Substring(1).Split('/');
                switch (splits.Length)
                {
                    case 1:
                    {
                        var parseIdx = 0;
                        if (splits[0] != AddressConvert.ZoneSegment)
                        {
                            var pLinkUniqueIdPair = PLinkUniqueId(splits[0], true);
                            if (!string.IsNullOrEmpty(pLinkUniqueIdPair))
                            {
                                var typeStr = string.Empty;
                                ParseDigit(pLinkUniqueIdPair, ref parseIdx, out int pLinkType);
                                result = pLinkUniqueIdPair + typeStr;
                            }
                        }
                        break;
                    }
                    case 2:
                    {
                        if (splits[0] != AddressConvert.ZoneSegment)
                        {
                            var pLinkUniqueId = PLinkUniqueId(splits[0], false);
                            var pointUniqueId = PointUniqueId(splits[1]);

                            if (!string.IsNullOrEmpty(pLinkUniqueId) && !string.IsNullOrEmpty(pointUniqueId))
                            {
                                result =
                                    string.Format(CultureInfo.InvariantCulture, "{0}-{1}", pLinkUniqueId, pointUniqueId);
                            }
                        }
                        else
                        {
                            int zoneNum;
                            // A zone number that does not parse leaves 0, giving
                            // "ZN0-SMKCTRLPROOF".
                            _ = int.TryParse(splits[1], out zoneNum);
                            result = string.Format(CultureInfo.InvariantCulture, "ZN{0}-SMKCTRLPROOF", zoneNum);
                        }
                        break;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// An id of 3 gives "&lt;name&gt; 3", while 0 or 255 gives "#&lt;name&gt;". A type missing
        /// from the table is written as "Unknown " plus the enum's text.
        /// </summary>
        public static string PLinkAddress(PLinkDeviceType pLinkType, int id)
        {
            string typeString;

            // PanelID (zero) indicates an internal device
            var safeId = (id == 255) ? 0 : id;

            if (_pLinkTypeNames.Forward.Contains(pLinkType))
            {
                typeString = _pLinkTypeNames.Forward[pLinkType];
            }
            else
            {
                typeString = $"Unknown {pLinkType}";
            }

            if (safeId != 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", typeString, safeId);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", InternalDevicePrefix, typeString);
        }

        /// <summary>
        /// Point 0 becomes empty text, so a Point URI for it ends in "/".
        /// </summary>
        public static string PointAddress(int id)
        {
            var result = string.Empty;

            if (id != 0)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0}", id);
            }

            return result;
        }

        /// <summary>
        /// Any sub-point of 0 or more is written, so "12.0" differs from "12".
        /// </summary>
        public static string PointAddress(int pointId, int subPointId)
        {
            if (subPointId >= 0)
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", pointId, subPointId);
            }

            return PointAddress( pointId );

        }

        /// <summary>
        /// Reads the longest digit run at parseIndex and moves past it; "12-3" from index 0 gives
        /// 12 and index 2. With no digit there, it returns false with output 0 and the index
        /// unmoved, so the caller can try a letter at the same place. When the run reaches the end,
        /// or the index already lies past it, the index becomes Int32.MaxValue and every later scan
        /// call fails.
        /// </summary>
        private static bool ParseDigit(string toScan, ref int parseIndex, out int output)
        {
            var result = false;
            output = 0;

            if (parseIndex < toScan.Length)
            {
                var pString = new StringBuilder();
                while (parseIndex < toScan.Length && Char.IsDigit(toScan[parseIndex]))
                {
                    pString.Append(toScan[parseIndex]);
                    parseIndex++;
                }

                if (String.IsNullOrEmpty(pString.ToString()) == false)
                {
                    output = int.Parse(pString.ToString(), CultureInfo.InvariantCulture);
                    result = true;
                }

                if (parseIndex == toScan.Length)
                {
                    parseIndex = Int32.MaxValue;
                }
            }
            else
            {
                parseIndex = Int32.MaxValue;
            }

            return result;
        }

        /// <summary>
        /// Advances by one only on an exact match. An index at or past the end becomes
        /// Int32.MaxValue.
        /// </summary>
        private static bool ParseChar(string toScan, ref int parseIndex, char c)
        {
            var result = false;

            if (parseIndex < toScan.Length)
            {
                if (toScan[parseIndex] == c)
                {
                    parseIndex++;
                    result = true;
                }
            }
            else
            {
                parseIndex = Int32.MaxValue;
            }

            return result;
        }

        /// <summary>
        /// Writes the type as its number, so type 3 with id 5 gives "3D5". 'D' is used for
        /// device-only URIs and 'P' when a point follows, which is how ParseUniqueId tells
        /// PLinkHardware from Point. An empty result makes ToUniqueId keep "PANEL".
        /// </summary>
        private static string PLinkUniqueId(string uriSegment, bool pLinkSource)
        {
            var result = string.Empty;

            if (PLinkInfoFromAddress(uriSegment, out PLinkDeviceType pLinkType, out int pLinkId))
            {
                var pDindicator = pLinkSource ? "D" : "P";
                result = string.Format(CultureInfo.InvariantCulture, @"{0}{1}{2}", (int)pLinkType, pDindicator, pLinkId);
            }

            return result;
        }

        /// <summary>
        /// Swaps the '.' for '-', so "12.1" becomes "12-1" and "12" stays "12"; a segment that does
        /// not parse gives empty text.
        /// </summary>
        private static string PointUniqueId(string uriSegment)
        {
            var result = string.Empty;

            if (PointInfoFromAddress(uriSegment, out int pointId, out int subPointId))
            {
                if (subPointId == -1)
                {
                    result = string.Format(CultureInfo.InvariantCulture, @"{0}", pointId);
                }
                else
                {
                    result = string.Format( CultureInfo.InvariantCulture, @"{0}-{1}", pointId, subPointId );
                }
            }

            return result;
        }
    }
}
