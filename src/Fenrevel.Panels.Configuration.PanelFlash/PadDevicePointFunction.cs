/*
 * Byte codes naming what a device point does, laid out in bands. Codes 1 to 87 cover conventional
 * outputs, detectors, contact inputs, relays, and smoke control, voice and FSAE functions. Codes
 * 100 to 104 hold split and sensor variants, and codes from 200 upward hold further relay and
 * detector functions. The gaps at 58 and at 88 to 99 have no member, so a stored value there
 * matches no name.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum PadDevicePointFunction : byte
    {
        /// <summary>
        /// Zero marks an unused point. Because it is the C# default of this enum, a newly created
        /// field of this type starts here.
        /// </summary>
        Unused = 0,
        /// <summary>
        /// Codes 1 to 12 are conventional NAC functions, covering general purpose use, several sync
        /// variants, auxiliary power outputs, city tie and release solenoid.
        /// </summary>
        ConvNacGeneralPurpose = 1,
        ConvNacAmsecoSync = 2,
        ConvNacGentexSync = 3,
        ConvNacSystemSensorSync = 4,
        ConvNacWheelockSync = 5,
        ConvNacAuxConstant = 6,
        ConvNacAuxResettable = 7,
        ConvNacAuxDoorHolder = 8,
        ConvNacAuxDoorHolderLowAcDrop = 9,
        ConvNacAuxAnsi = 10,
        ConvNacCityTie = 11,
        ConvNacReleaseSolenoid = 12,
        /// <summary>
        /// Codes 13 to 17 are addressable detector kinds.
        /// </summary>
        AddressableDetectorPhoto = 13,
        AddressableDetectorPhotoHeat = 14,
        AddressableDetectorDuct = 15,
        AddressableDetectorHeatFixed = 16,
        AddressableDetectorHeatCombo = 17,
        /// <summary>
        /// Codes 18 to 26 are contact-input functions; more contact inputs continue from 34.
        /// </summary>
        ContactInputPullStation = 18,
        ContactInputWaterFlow = 19,
        ContactInputSupervisory = 20,
        ContactInputTamper = 21,
        ContactInputFireDrill = 22,
        ContactInputTroubleMonitor = 23,
        ContactInputAux = 24,
        ContactInputAbort = 25,
        ContactInputReleaseFollower = 26,
        /// <summary>
        /// Codes 27 to 31 are addressable relay, NAC, zone module and base functions.
        /// </summary>
        AddressableRelayGeneralPurpose = 27,
        AddressableNacGeneralPurpose = 28,
        AddressableZoneModule = 29,
        AddressableSounderBase = 30,
        AddressableRelayBase = 31,
        /// <summary>
        /// 32 and 33 are the two reverse-polarity trigger functions, one with trouble reporting and
        /// one without.
        /// </summary>
        TriggerIOReversePolarity = 32,
        TriggerIOReversePolarityNoTrouble = 33,
        ContactInputReset = 34,
        ContactInputSilence = 35,
        AddressableNacReleaseSolenoid = 36,
        AddressableRelayZoneTrouble = 37,
        GeneralPurposeOutput = 38,
        ZoneTroubleOutput = 39,
        ContactInputFireAlarm = 40,
        ContactInputDisableInputs = 41,
        ContactInputDisableOutputs = 42,
        ContactInputDisableInputsOutputs = 43,
        ContactInputLampTest = 44,
        ConvSmoke = 45,
        ConvHeat = 46,
        ContactInputCoAlarm = 47,
        ContactInputCoSupervisory = 48,
        ContactInputHvacRestart = 49,
        AddressableRelayHvacShutdown = 50,
        AddressableRelayResetFollower = 51,
        ContactInputMedAlert = 52,
        ContactInputTornadoAlert = 53,
        ContactInputProcessAlert = 54,
        ContactInputSecurityAlert = 55,
        ConvNacSounderBasePower = 56,
        /// <summary>
        /// 57 is followed directly by 59; 58 has no member.
        /// </summary>
        ConvNacGentexSyncWithT4 = 57,
        /// <summary>
        /// Codes 59 to 69 cover smoke control relays, manual and status inputs, and indicators.
        /// </summary>
        SmokeControlOpenOnRelay = 59,
        SmokeControlClosedOffRelay = 60,
        ContactInputSmokeControlOnStatus = 61,
        ContactInputSmokeControlOffStatus = 62,
        ContactInputSmokeControlManualOverride = 63,
        ContactInputSmokeControlManualOpenOn = 64,
        ContactInputSmokeControlManualClosedOff = 65,
        SmokeControlOpenOnIndicator = 66,
        SmokeControlClosedOffIndicator = 67,
        SmokeControlNormalIndicator = 68,
        SmokeControlFaultIndicator = 69,
        /// <summary>
        /// Codes 70 to 75 cover voice-related inputs and the phone circuit.
        /// </summary>
        InputSelectorSwitch = 70,
        InputEcs = 71,
        PhoneCircuit = 72,
        InputAuxInput = 73,
        InputAuxBgMusicActive = 74,
        InputAuxInputPagingActive = 75,
        ContactInputToggleOutputs = 76,
        ConvNacWheelockSyncWithT4 = 77,
        /// <summary>
        /// Codes 78 to 87 cover FSAE hoistway relays, manual inputs and indicators. Nothing is
        /// defined from 88 to 99.
        /// </summary>
        FsaeHoistwayOnRelay = 78,
        FsaeHoistwayOffRelay = 79,
        ContactInputFsaeHoistwayManualOn = 80,
        ContactInputFsaeHoistwayManualOff = 81,
        FsaeNormalTempIndicator = 82,
        FsaeMonitorTempIndicator = 83,
        FsaeUnsafeTempIndicator = 84,
        FsaeHoistwayOnIndicator = 85,
        FsaeHoistwayAutoIndicator = 86,
        FsaeHoistwayOffIndicator = 87,

        /// <summary>
        /// Codes 100 to 104 form a separate band of split module and sensor-base variants.
        /// </summary>
        SplitModule = 100,
        SensorOnly = 101,
        SensorWithAsb = 102,
        SensorWithArb = 103,
        SensorWithDuctRelay = 104,

        /// <summary>
        /// The Relay5 variants sit at 200 and 201, apart from codes 50 and 51, which carry the same
        /// function names without the prefix.
        /// </summary>
        Relay5AddressableRelayHvacShutdown = 200,
        Relay5AddressableRelayResetFollower = 201,
        // detector functions Fenrevel.FenrevelServer PanelDataFormatter builds point object types of
        DetectorFireMonitoring,
        /// <summary>
        /// Implicit numbering continues from 201: DetectorFireMonitoring takes 202, so
        /// DetectorWaterFlow is 203, DetectorCO 204, DetectorGas 205 and DetectorPersonalSafety
        /// 206. Inserting or reordering a member above these would shift their stored values.
        /// </summary>
        DetectorWaterFlow,
        DetectorCO,
        DetectorGas,
        DetectorPersonalSafety,
    }
}
