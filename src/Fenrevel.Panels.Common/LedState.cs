/*
 * For XML, the LED states are written as ON, OFF or FLASHING instead of the member names.
 */
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    public enum LedState
    {
        [XmlEnum(Name = "ON")]
        On,

        [XmlEnum(Name = "OFF")]
        Off,

        [XmlEnum(Name = "FLASHING")]
        Flash,
    }
}
