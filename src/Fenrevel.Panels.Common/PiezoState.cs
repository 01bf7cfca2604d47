/*
 * Piezo states are written to XML as ON, OFF and CHIRP, and empty text maps to None, the default.
 */
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    public enum PiezoState
    {
        [XmlEnum(Name = "")]
        None,

        [XmlEnum(Name = "ON")]
        On,

        [XmlEnum(Name = "OFF")]
        Off,

        [XmlEnum(Name = "CHIRP")]
        Chirp,
    }
}
