/*
 * An XML-bound heartbeat record from a panel, mapping the pname, pserial, date and time elements
 * to strings.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common.Internal
{
    [XmlRoot(ElementName = "heartbeat")]
    public sealed class Heartbeat
    {
        [XmlElement(ElementName = "pname")]
        public string PanelName { get; set; }

        [XmlElement(ElementName = "pserial")]
        public string PanelSerial { get; set; }

        [XmlElement(ElementName = "date")]
        public string Date { get; set; }

        [XmlElement(ElementName = "time")]
        public string Time { get; set; }

        /// <summary>
        /// Joins Date and Time with a space and parses them with an exact pattern:
        /// month/day/four-digit year, then 12-hour hh:mm:ss directly followed by AM or PM. Any
        /// other shape throws FormatException on each read.
        /// </summary>
        [XmlIgnore]
        public DateTime DateTime =>
            DateTime.ParseExact($"{Date} {Time}", @"MM/dd/yyyy hh:mm:sstt", CultureInfo.InvariantCulture);
    }
}
