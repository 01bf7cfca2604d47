/*
 * Holds one panel event read from an "event" XML element, with a nested data item that can carry a
 * hardware device and point, a zone and a pre-release count. Load copies the element into a new
 * XmlDocument, deserializes it to Event, and puts an empty Point in place of a missing data item.
 * DateTime parses the Date and Time text again on each read. Properties marked XmlIgnore are
 * neither read from nor written to the XML.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    [Serializable]
    [XmlRoot(ElementName = "event")]
    public sealed class Event
    {
        [XmlElement(ElementName = "pname")]
        public string PanelName { get; set; }   // Panel name from the panel that reported this event

        [XmlElement(ElementName = "pserial")]
        public string PanelSerial { get; set; }   // Panel serial from the panel that reported this event

        [XmlElement(ElementName = "date")]
        public string Date { get; set; }        // The date the event was entered into the queue

        [XmlElement(ElementName = "time")]
        public string Time { get; set; }        // The time the event was entered into the queue

        [XmlElement(ElementName = "utctime")]
        public string UtcTime { get; set; }     // The UTC time the event was entered into the queue

        [XmlElement(ElementName = "sequence")]
        public string Sequence { get; set; }    // The sequence number of the event

        [XmlElement(ElementName = "desc")]
        public string Description { get; set; } // The text display that is displayed with a point report

        [XmlElement(ElementName = "state")]
        public string State { get; set; }       // State that the point is in

        [XmlElement(ElementName = "cid")]
        public string ContactId { get; set; }   // Contact ID associated with event

        [XmlElement(ElementName = "sia")]
        public string SiaReportingCode { get; set; } // SIA Reporting Code(s) associated with event

        [XmlElement(ElementName = "flags")]
        public int Flags { get; set; }          // Report Flags, bit set

        /// <summary>
        /// This is the one read from XML; the lowercase category below is a separate, ignored
        /// property.
        /// </summary>
        [XmlElement(ElementName = "category")]
        public int Category { get; set; }

        [XmlElement(ElementName = "pnltbl")]
        public int PnlTbl { get; set; }         // Panel Trouble

        [XmlElement(ElementName = "di")]
        public Point DataItem { get; set; }

        [XmlIgnore]
        public DateTime DateTime
        {
            get
            {
                switch(Time.Length)
                {
                    case 8:
                        return DateTime.ParseExact(Date + " " + Time, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    case 10:
                        return DateTime.ParseExact(Date + " " + Time, "MM/dd/yyyy hh:mm:sstt", CultureInfo.InvariantCulture);
                    default:
                        return DateTime.ParseExact("01/01/1970", "MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
            }
        }

        [XmlIgnore]
        public bool offnormal { get; set; }

        [XmlIgnore]
        public PointAddress address { get; set; }

        // categorize for example pre-alarm to alarm
        [XmlIgnore]
        public int category { get; set; }

        [XmlIgnore]
        public int troubleType { get; set; }

        [XmlIgnore]
        public string eventState { get; set; }

        [XmlIgnore]
        public string pointType { get; set; }

        [XmlIgnore]
        public int hardwareType { get; set; }

        [XmlIgnore]
        public string description { get; set; }

        /// <summary>
        /// Converts an XML element to a message
        /// Msg is an IXML xml element
        /// </summary>
        public static Event Load(XmlElement msg)
        {
            var doc = new XmlDocument();
            // An XmlElement belongs to its owner document and cannot be appended to another one
            // directly; a deep import copies the whole subtree and leaves msg unchanged.
            var node = doc.ImportNode(msg, true);
            doc.AppendChild(node);

            var event1 = doc.Deserialize<Event>();

            // make sure a data item is always present
            if (event1 != null && event1.DataItem == null)
            {
                event1.DataItem = new Point();
            }

            return event1;
        }
    }

    [Serializable]
    public sealed class Point
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }

        [XmlElement(ElementName = "nwpid")]
        public int NwPid { get; set; }

        [XmlElement(ElementName = "hw")]
        public PLink PLink { get; set; }

        [XmlElement(ElementName = "zn")]
        public EventZone Zone { get; set; }

        [XmlElement(ElementName = "znpr")]
        public EventPreReleaseInfo PreReleaseInfo { get; set; }

        /// <summary>
        /// XmlSerializer calls a public ShouldSerialize&lt;Property&gt; method before writing that
        /// property, so a null PLink writes no "hw" element.
        /// </summary>
        public bool ShouldSerializePLink()
        {
            return (PLink != null);
        }

        public bool ShouldSerializeZone()
        {
            return (Zone != null);
        }

        public bool ShouldSerializeEventPreReleaseInfo()
        {
            return (PreReleaseInfo != null);
        }

        /// <summary>
        /// "nwpid" is written only for positive ids; when it is absent on reading, NwPid stays 0.
        /// </summary>
        public bool ShouldSerializeNwPid()
        {
            return (NwPid > 0);
        }
    }

    [Serializable]
    public sealed class PLink
    {
        [XmlElement(ElementName = "plname")]
        public string Name { get; set; }

        [XmlElement(ElementName = "plid")]
        public string Id { get; set; }

        [XmlElement(ElementName = "pltype")]
        public string Type { get; set; }

        [XmlElement(ElementName = "pltbl")]
        public int PLinkTbl { get; set; }

        [XmlElement(ElementName = "pltypeenum")]
        public int TypeEnum { get; set; }

        [XmlElement(ElementName = "Port")]
        public int NetworkPort { get; set; }

        [XmlElement(ElementName = "pt")]
        public HardwarePoint Point { get; set; }

        /// <summary>
        /// Leaves out the "pt" element when no point is attached.
        /// </summary>
        public bool ShouldSerializePoint()
        {
            return (Point != null);
        }
    }

    [Serializable]
    public sealed class HardwarePoint
    {
        [XmlElement(ElementName = "ptname")]
        public string Name { get; set; }

        [XmlElement(ElementName = "ptid")]
        public string Id { get; set; }

        [XmlElement(ElementName = "pttype")]
        public string PointTypeAsString { get; set; }

        [XmlElement(ElementName = "pttbl")]
        public int PointTrouble { get; set; }

        /// <summary>
        /// Keeps -1 when "ptntype" is absent, so a missing element differs from a sent 0;
        /// PointFunction and EventZone.ID do the same.
        /// </summary>
        [XmlElement(ElementName = "ptntype")]
        public int PointType { get; set; } = -1;

        [XmlElement(ElementName = "ptnfunc")]
        public int PointFunction { get; set; } = -1;
    }

    [Serializable]
    public sealed class EventZone
    {
        [XmlElement(ElementName = "znname")]
        public string Name { get; set; }

        [XmlElement(ElementName = "zntype")]
        public string Type { get; set; }

        [XmlElement(ElementName = "znid")]
        public int ID { get; set; } = -1;
    }

    [Serializable]
    public sealed class EventPreReleaseInfo
    {
        [XmlElement(ElementName = "count")]
        public int Count { get; set; }
    }
}
