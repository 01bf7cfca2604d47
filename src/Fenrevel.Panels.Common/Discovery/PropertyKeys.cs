/*
 * Holds the fixed strings that discovery code uses as InformationResultEntry names for panel,
 * PLink, point and zone properties, normally passed to InformationResult.Add. The members are
 * static readonly strings rather than constants, so they cannot be used as switch case labels or
 * attribute arguments. A stored text need not match its member name, and some texts are shared by
 * two members. Code that reads results should therefore compare against these fields rather than
 * against text typed by hand.
 */
namespace Fenrevel.Panels.Common.Discovery
{
    /// <summary>
    /// Strings to use as keys in InfoResult for common property names.
    /// </summary>
    public static class PropertyKeys
    {
        #region Panel Properties

        /// <summary>
        /// InformationResult.Add skips a null or empty string, a null int and a null bool, so a key
        /// can be missing from a result instead of present with a blank value.
        /// </summary>
        public static readonly string PanelSerialNumber = "SerialNumber";
        public static readonly string PanelIpAddress = "IPAddress";
        public static readonly string PanelPort = "Port";
        public static readonly string PanelUserCode = "UserCode";
        public static readonly string PanelVersion = "Version";

        #endregion

        #region PLink Properties

        /// <summary>
        /// PanelNetworkId holds "NetworkID", the same text as PLinkNetworkId below, so a lookup by
        /// that text matches entries written under either field.
        /// </summary>
        public static readonly string PanelNetworkId = "NetworkID";
        public static readonly string PanelPanelId = "PanelID";
        public static readonly string PanelDisplayPanelName = "DisplayPanelName";
        public static readonly string PanelBuildingAssignment = "BuildingAssignment";
        public static readonly string PanelBuildingName = "BuildingName";
        public static readonly string PanelUdpServerPort = "UDPServerPort";
        public static readonly string PanelUdpClientPort = "UDPClientPort";

        #endregion

        #region Second Generation PLink Properties

        /// <summary>
        /// PLinkAddress and PointAddress both hold "Address", so the entry name alone does not tell
        /// a PLink address from a point address.
        /// </summary>
        public static readonly string PLinkAddress = "Address";
        public static readonly string PLinkNetworkId = "NetworkID";
        public static readonly string PLinkLocalIp = "LocalIP";
        public static readonly string PLinkGateway = "Gateway";
        public static readonly string PLinkSubnetMask = "SubnetMask";
        /// <summary>
        /// The four SB24 keys differ only in the suffix 1 to 4, so code that builds them from an
        /// index must produce exactly these four strings.
        /// </summary>
        public static readonly string PLinkSb24_1 = "SB24_1";
        public static readonly string PLinkSb24_2 = "SB24_2";
        public static readonly string PLinkSb24_3 = "SB24_3";
        public static readonly string PLinkSb24_4 = "SB24_4";
        public static readonly string PLinkIpDialerEnabled = "IPDialerEnabled";
        public static readonly string PLinkReportingTechnology = "ReportingTechnology";
        public static readonly string PLinkBackupScheme = "BackupScheme";
        public static readonly string PLinkOutputVoltage = "OutputVoltage";

        #endregion

        #region Point Properties

        public static readonly string PointAddress = "Address";
        public static readonly string PointSubAddress = "SubAddress";
        public static readonly string PointRunTime = "RunTime";
        public static readonly string PointProtocol = "Protocol";
        /// <summary>
        /// Some texts contain spaces, such as "Device Date" and "Smart Base Date", so consumers
        /// that split names on spaces or treat them as identifiers must allow for this.
        /// </summary>
        public static readonly string PointDeviceDate = "Device Date";
        public static readonly string PointSmartBaseDate = "Smart Base Date";
        /// <summary>
        /// The member says First but the stored text says Initial, so searching results for the
        /// member name finds nothing; compare against the field value instead.
        /// </summary>
        public static readonly string PointFirstZoneName = "PointInitialZoneName";
        public static readonly string PointFirstZoneAddress = "PointInitialZoneAddress";
        public static readonly string PointSupervisory = "Supervisory";
        public static readonly string PointAlarmVerification = "AlarmVerification";
        public static readonly string PointSlcBlinkDisabled = "SLCBlinkDisabled";
        public static readonly string PointClassAEnabled = "ClassAEnabled";

        #endregion

        #region Photo Properties

        /// <summary>
        /// Every photo key's text starts with "Photo", which keeps these texts apart from the zone
        /// "DaySensitivity" and "NightSensitivity" keys.
        /// </summary>
        public static readonly string PointPhotoCurrent = "PhotoCurrent";
        public static readonly string PointPhotoPeak = "PhotoPeak";
        public static readonly string PointPhotoDaySensitivity = "PhotoDaySensitivity";
        public static readonly string PointPhotoNightSensitivity = "PhotoNightSensitivity";
        public static readonly string PointPhotoDrift = "PhotoDrift";
        public static readonly string PointPhotoDriftLimit = "PhotoDriftLimit";
        public static readonly string PointPhotoDriftAlert = "PhotoDriftAlert";
        public static readonly string PointPhotoNfpaCompliant = "PhotoNFPACompliant";

        #endregion

        #region Heat Properties

        /// <summary>
        /// This text drops the Heat prefix that the other heat keys keep, such as "HeatCurrent".
        /// </summary>
        public static readonly string PointHeatSignalForLowTemperature = "SignalForLowTemperature";
        public static readonly string PointHeatCurrent = "HeatCurrent";
        public static readonly string PointHeatPeak = "HeatPeak";
        public static readonly string PointHeatAlarmSetPoint = "HeatAlarmSetPoint";
        public static readonly string PointHeatLowSetPoint = "HeatLowSetPoint";
        public static readonly string PointHeatLowPeak = "HeatLowPeak";
        public static readonly string PointHeatRorPeak = "HeatRORPeak";

        #endregion

        #region CO Properties

        /// <summary>
        /// "CO Life Remaining" is the only CO text with spaces; the other CO keys use the compact
        /// form, as in "COCurrent".
        /// </summary>
        public static readonly string PointCoLifeRemaining = "CO Life Remaining";
        public static readonly string PointCoCurrent = "COCurrent";
        public static readonly string PointCoPeak = "COPeak";
        /// <summary>
        /// The timer and peak keys come in one pair for each ppm level (seventy, one fifty, four
        /// hundred), six keys in all.
        /// </summary>
        public static readonly string PointCoSeventyPpmTimer = "COSeventyPPMTimer";
        public static readonly string PointCoSeventyPpmPeak = "COSeventyPPMPeak";
        public static readonly string PointCoOneFiftyPpmTimer = "COOneFiftyPPMTimer";
        public static readonly string PointCoOneFiftyPpmPeak = "COOneFiftyPPMPeak";
        public static readonly string PointCoFourHundredPpmTimer = "COFourHundredPPMTimer";
        public static readonly string PointCoFourHundredPpmPeak = "COFourHundredPPMPeak";

        #endregion

        #region Zone Properties

        public static readonly string ZoneNumber = "ZoneNumber";
        /// <summary>
        /// Among the zone texts only "ZoneNumber" keeps the Zone prefix; the others, like "Style",
        /// are bare words.
        /// </summary>
        public static readonly string ZoneStyle = "Style";
        public static readonly string ZoneAlarmCount = "AlarmCount";
        public static readonly string ZoneSilenceable = "Silenceable";
        public static readonly string ZoneSilenceAlert = "SilenceAlert";
        public static readonly string ZoneLatching = "Latching";
        public static readonly string ZoneLocal = "Local";
        public static readonly string ZoneOutputPattern = "OutputPattern";
        public static readonly string ZoneDaySensitivity = "DaySensitivity";
        public static readonly string ZoneNightSensitivity = "NightSensitivity";
        public static readonly string ZoneHeatSensitivity = "HeatSensitivity";
        /// <summary>
        /// This is the only zone text that contains spaces.
        /// </summary>
        public static readonly string ZoneLowTemperatureHeatSensitivity = "Low Temperature Heat Sensitivity";
        public static readonly string ZoneEnablePad100Ror = "EnablePAD100ROR";
        public static readonly string ZoneComboHeatSensitivity = "ComboHeatSensitivity";
        public static readonly string ZoneAutoSilenceMinTimer = "AutoSilenceMinTimer";
        public static readonly string ZoneSilenceInhibitMinTimer = "SilenceInhibitMinTimer";
        public static readonly string ZoneRestoreDelaySecTimer = "RestoreDelaySecTimer";
        public static readonly string ZoneActivationDelaySecTimer = "ActivationDelaySecTimer";
        public static readonly string ZoneAbortSwitchStyle = "AbortSwitchStyle";
        public static readonly string ZonePredischargeSecTimer = "PredischargeSecTimer";
        public static readonly string ZonePredischargeOutputPattern = "PredischargeOutputPattern";
        public static readonly string ZoneManRelPredischargeSecTimer = "ManRelPredischargeSecTimer";
        public static readonly string ZoneManualReleaseAbortAllowed = "ManualReleaseAbortAllowed";
        public static readonly string ZoneSoakTime = "SoakTime";
        public static readonly string ZoneValidationTime = "ValidationTime";
        public static readonly string ZoneEnabledLedStatusTracking = "EnabledLEDStatusTracking";
        public static readonly string ZoneAllowMultipleActivations = "AllowMultipleActivations";
        public static readonly string ZoneTestFrequency = "TestFrequency";
        public static readonly string ZoneTestTime = "TestTime";
        public static readonly string ZoneTestDays = "TestDays";
        public static readonly string ZoneTestDayOfMonth = "TestDayOfMonth";
        public static readonly string ZoneTestMonths = "TestMonths";

        #endregion
    }
}
