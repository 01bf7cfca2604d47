using System.Xml.Serialization;

namespace Fenrevel.Panels.Common
{
    [XmlRoot(ElementName = "remote")]
    public sealed class RemoteUpdate
    {
        /// <summary>
        /// String containing the contents of the LCD text rows.
        /// </summary>
        [XmlElement(ElementName = "lcd")]
        public string LcdDisplay { get; set; }

        /// <summary>
        /// Class containing the state of all remote LED display statuses
        /// </summary>
        [XmlElement(ElementName = "led")]
        public RemoteUpdateLedStates LedStates { get; set; }

        [XmlElement(ElementName = "pzt")]
        public string PiezoStateText { get; set; }

        [XmlIgnore]
        public PiezoState PiezoState => PiezoStateText.Trim() switch
        {
            "ON" => PiezoState.On,
            "OFF" => PiezoState.Off,
            "CHIRP" => PiezoState.Chirp,
            _ => PiezoState.None,
        };
    }

    /// <summary>
    /// Contains the LED matrix states for a remote update transmission
    /// </summary>
    public sealed class RemoteUpdateLedStates
    {
        /// <summary>
        /// State of the silence led
        /// </summary>
        [XmlElement(ElementName = "SIL")]
        public string SilenceText { get; set; }

        /// <summary>
        /// State of the supervisory led
        /// </summary>
        [XmlElement(ElementName = "SUP")]
        public string SupervisoryText { get; set; }

        /// <summary>
        /// State of the alarm led
        /// </summary>
        [XmlElement(ElementName = "ALM")]
        public string AlarmText { get; set; }

        /// <summary>
        /// State of the power led
        /// </summary>
        [XmlElement(ElementName = "PWR")]
        public string PowerText { get; set; }

        /// <summary>
        /// State of the release led
        /// </summary>
        [XmlElement(ElementName = "REL")]
        public string ReleaseText { get; set; }

        /// <summary>
        /// State of the trouble led
        /// </summary>
        [XmlElement(ElementName = "TRB")]
        public string TroubleText { get; set; }

        /// <summary>
        /// State of the pre-release led
        /// </summary>
        [XmlElement(ElementName = "PRE")]
        public string PreReleaseText { get; set; }

        /// <summary>
        /// State of the earth led
        /// </summary>
        [XmlElement(ElementName = "ETH")]
        public string EarthText { get; set; }

        [XmlIgnore]
        public LedState Silence => ToLed(SilenceText);

        [XmlIgnore]
        public LedState Supervisory => ToLed(SupervisoryText);

        [XmlIgnore]
        public LedState Alarm => ToLed(AlarmText);

        [XmlIgnore]
        public LedState Power => ToLed(PowerText);

        [XmlIgnore]
        public LedState Release => ToLed(ReleaseText);

        [XmlIgnore]
        public LedState Trouble => ToLed(TroubleText);

        [XmlIgnore]
        public LedState PreRelease => ToLed(PreReleaseText);

        [XmlIgnore]
        public LedState Earth => ToLed(EarthText);

        private static LedState ToLed(string text) => text.Contains("ON") ? LedState.On :
            text.Contains("FLASHING") ? LedState.Flash : 
            LedState.Off;
    }
}
