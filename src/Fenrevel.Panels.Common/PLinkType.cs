/*
 * Names each PLink hardware type with an explicit numeric code and the text that XmlSerializer
 * reads and writes for it. The declaration order does not follow the codes, and several codes are
 * unused. The XML text often differs from the member name through hyphens, spaces or casing, so
 * XML must carry that text exactly.
 */
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    public enum PLinkType
    {
        /// <summary>
        /// Unknown is 0, so an unset PLinkType field reads as Unknown.
        /// </summary>
        [XmlEnum(Name = "Unknown")]
        Unknown = 0,

        /// <summary>
        /// The XML name uses a lower-case x while the member uses X, and reading matches the XML
        /// text only.
        /// </summary>
        [XmlEnum(Name = "LCD2x16")]
        Lcd2X16 = 3,

        [XmlEnum(Name = "LCD4x40")]
        Lcd4X40 = 9,

        [XmlEnum(Name = "LCD4x20")]
        Lcd4X20 = 27,

        [XmlEnum(Name = "UD-1000")]
        UD1000 = 4,

        [XmlEnum(Name = "CLASSA")]
        ClassA = 7,

        [XmlEnum(Name = "PFC6500")]
        Pfc6500 = 11,

        [XmlEnum(Name = "CA-6075")]
        CA6075 = 6,

        [XmlEnum(Name = "CA-6500")]
        CA6500 = 8,

        [XmlEnum(Name = "DRV-50")]
        Drv50 = 13,

        [XmlEnum(Name = "FCB-1000")]
        Fcb1000 = 16,

        [XmlEnum(Name = "FIB-1000")]
        Fib1000 = 18,

        [XmlEnum(Name = "InsPV")]
        InsPV = 23,

        [XmlEnum(Name = "AES")]
        Aes = 24,

        [XmlEnum(Name = "PFC-4064")]
        Pfc4064 = 25,

        [XmlEnum(Name = "IDC-6")]
        Idc6 = 26,

        [XmlEnum(Name = "IP Dialer")]
        IPDialer = 12,

        [XmlEnum(Name = "LED-16")]
        Led16 = 15,

        [XmlEnum(Name = "MC-1000")]
        MC1000 = 21,

        [XmlEnum(Name = "MC-1000C")]
        MC1000C = 22,

        [XmlEnum(Name = "PAD-SLCE")]
        PadSlce = 20,

        [XmlEnum(Name = "PFC-6006")]
        Pfc6006 = 19,

        [XmlEnum(Name = "PSN-1000")]
        Psn1000 = 10,

        /// <summary>
        /// PowerSupply and CA6075 both equal 6, so the two compare equal and both "CA-6075" and
        /// "Power Sup" read back as the same value.
        /// </summary>
        [XmlEnum(Name = "Power Sup")]
        PowerSupply = 6,

        /// <summary>
        /// The RA codes jump to 1000, 1001 and 1002, while all the other codes stop at 40.
        /// </summary>
        [XmlEnum(Name = "RA-4064")]
        RA4064 = 1000,

        [XmlEnum(Name = "RA-6075")]
        RA6075 = 1001,

        [XmlEnum(Name = "RA-6500")]
        RA6500 = 1002,

        [XmlEnum(Name = "RLY-5")]
        Rly5 = 14,

        [XmlEnum(Name = "SLCE-127")]
        Slce127 = 5,

        [XmlEnum(Name = "SPG-1000")]
        Spg1000 = 17,

        [XmlEnum(Name = "UD-2000")]
        UD2000 = 28,

        [XmlEnum(Name = "NCE-1000")]
        NCE1000 = 33,

        [XmlEnum(Name = "NCF-1000")]
        NCF1000 = 34,

        [XmlEnum(Name = "SCA")]
        SCA = 35,

        [XmlEnum(Name = "DCA")]
        DCA = 36,

        [XmlEnum(Name = "VM-1000")]
        VM1000 = 37,

        [XmlEnum(Name = "FFT-1000")]
        FFT1000 = 39,

        [XmlEnum(Name = "FFT-EXP")]
        Fft1000Expander = 40
    }
}
