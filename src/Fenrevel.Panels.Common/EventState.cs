using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// The numbers rise with severity from Restore (0) to Alarm (6); XML uses the names, not the
    /// numbers.
    /// </summary>
    public enum EventState
    {
        /// <summary>
        /// Cleared alarm (returning to normal operation)
        /// </summary>
        [XmlEnum(Name = "Restore")]
        Restore = 0,

        /// <summary>
        /// Acknowledged
        /// </summary>
        [XmlEnum(Name = "Acknowledge")]
        Acknowledge = 1,

        /// <summary>
        /// Non-alert event for information only
        /// </summary>
        [XmlEnum(Name = "Info")]
        Info = 2,

        /// <summary>
        /// Possible alarm
        /// </summary>
        [XmlEnum(Name = "Alert")]
        Alert = 3,

        /// <summary>
        /// Trouble
        /// </summary>
        [XmlEnum(Name = "Trouble")]
        Trouble = 4,

        /// <summary>
        /// Supervisory
        /// </summary>
        [XmlEnum(Name = "Supervisory")]
        Supervisory = 5,

        /// <summary>
        /// Alarm
        /// </summary>
        [XmlEnum(Name = "Alarm")]
        Alarm = 6,
        [XmlEnum(Name = "Disable")] Disable = 7
    }
}
