namespace Fenrevel.RennoVex.StaticTypes;

/// <summary>
/// Each code packs a category into its upper bytes and an index into the low 16 bits, so (value
/// &gt;&gt; 24) &amp; 0xFF and (value &gt;&gt; 16) &amp; 0xFF pick out the groups. These numbers
/// are compared and stored as plain integers, so changing an existing value changes what an
/// already-stored code means.
/// </summary>
public enum SignalTypeId
{
    /// <summary>
    /// Zero is the default of any unassigned SignalTypeId field, so an uninitialized value reads as
    /// Unknown.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// The alarm group sits at 0x0000xxxx, so the high and middle bytes are both zero.
    /// </summary>
    GeneralAlarm = 1,
    FireAlarm = 2,
    CoAlarm = 3,
    FireDrill = 4,

    /// <summary>
    /// 65541 is 0x10005. The middle byte is 1 and the low index starts at 5, not 0.
    /// </summary>
    Supervisory = 65541,
    WaterFlow = 65542,
    CoSupervisory = 65543,

    /// <summary>
    /// 131072 is 0x20000, so this group has middle byte 2 and indexes from 0.
    /// </summary>
    MedAlert = 131072,
    TornadoAlert = 131073,
    ProcessAlert = 131074,
    SecurityAlert = 131075,
    BacnetAlert = 131076,

    /* DACR, Annunciator, AFM-616, ZMX Rail, ZMX-Ext, FSCS */
    InputActivation = 196609,
    /* CRCM, AFM-616, ZMX Rail, ZMX-Ext, t-link */
    OutputActivation = 196610,
    /* AFM-616, t-link */
    FsaeRelayActivation = 196611,
    // 196612 (0x30004) is reserved for future use.
    // 196613 (0x30005) is reserved for future use.
    // 196614 (0x30006) is reserved for future use.
    // 196615 (0x30007) is reserved for future use.

    Trouble = 262144,
    /// <summary>
    /// 262145 is 0x40001, the second entry in the 0x04 group. EcsAlarm (0x50000) and EcsTrouble
    /// (0x60000) each take a whole middle-byte group of their own.
    /// </summary>
    Disabled = 262145,
    EcsAlarm = 327680,
    EcsTrouble = 393216,

    /// <summary>
    /// 458752 is 0x70000 and 524288 is 0x80000, so each takes a separate middle-byte group.
    /// </summary>
    PreRelease = 458752, /* reserved. Not implemented */
    Release = 524288,    /* reserved. Not implemented */

    /*
     * System Unknown IP device
     * Full Name is: SystemTroubleUnknownIpDevice
     * Common Device in signal is: IpRennoVexDevice
     */
    SystemUnknown = 16777216,

    /*
     * Missing node from network
     * Full Name is: SystemTroubleNetworkDeviceMissing
     * Common device is: IpDevice
     */
    Missing = 16777217,
    /// <summary>
    /// System troubles continue upward from 0x1000000, which is high byte 1, middle byte 0, index
    /// 0. SystemSignalOffsets.Troubles is that zero middle-byte offset.
    /// </summary>
    ServerClientMisconfigured = 16777218,
    ServerClientPasswordMismatch = 16777219,
    ManualSyncRequired = 16777220,
    ManualExportRequired = 16777221,
    InvalidLicense = 16777222,
    StaleLicense = 16777223,
    NoConfiguration = 16777224,
    UnrecognizedNetworkNode = 16777225,

    LoginFailed = 16777226,
    InvalidPanel = 16777227,
    SerialNumberMismatch = 16777228,
    Resound24Hour = 16777229,
    UnableToConnect = 16777230,

    // Xserver Trouble 
    AcLow = 16777231,
    AcSupervisionTrouble = 16777232,
    BatteryLow = 16777233,
    BatterySupervisionTrouble = 16777234,
    Fan1Trouble = 16777235,
    Fan2Trouble = 16777236,
    Fan3Trouble = 16777237,
    MonitorCardSupervisionTrouble = 16777238,
    MotherboardCommunicationTrouble = 16777239,
    LoopbackIPAddress = 16777240,
    InvalidProtocol = 16777241,
    NoObjectsDiscovered = 16777242,
    MissingTftp = 16777243,

    IntelliViewConnectionTrouble = 16777244,
    IntelliViewConfigurationTrouble = 16777245,
    MicrophoneTrouble = 16777246,
    DeviceNotOperational = 16777247,
    AudioClientMisconfigured = 16777248,
    PanelCountExceeded = 16777249,
    AudioCountExceeded = 16777250,
    /// <summary>
    /// 16777251 (0x1000023) is not assigned between AudioCountExceeded and ExpiredLicense.
    /// </summary>
    ExpiredLicense = 16777252,
    AudioPortInUse = 16777253,
    ClientPortInUse = 16777254,
    /// <summary>
    /// 16777255 is 0x1000027. It is grouped with the troubles by value even though its name
    /// suggests a status.
    /// </summary>
    CurrentStatus = 16777255,
    AudioConfigurationInvalid = 16777256,
    BacnetConfigurationInvalid = 16777257,
    RemoteUserOrPasswordInvalid = 16777258,
    IntelliComSerialOrUserInvalid = 16777259,
    CloudConfigurationInvalid = 16777260,

    /*
     * System Reset IP device
     * Full Name is: SystemResetIpDevice
     * Common Device is: IpRennoVexDevice, IpDevice
     */
    Reset = 16842752,

    /*
     * Silence IP Device
     * Full Name is: SystemSilenceIpDevice
     * Common Device is: IpRennoVexDevice
     */
    Silence = 16842753,

    /*
     * Intelivew Info message IP device
     * Full Name is: SystemInfoIpDevice
     * Common Device is: IpRennoVexDevice, IpDevice
     */
    Info = 16842754,
    /// <summary>
    /// 16842752 is 0x1010000, which is 0x1000000 plus SystemSignalOffsets.Notifications (0x10000).
    /// 16842755 (0x1010003) is not assigned between Info and UserCommand.
    /// </summary>
    UserCommand = 16842756,
    UserEntry = 16842757,

    /*
    * System Reset IP device
    * Full Name is: SystemResetIpDevice
    * Common Device is: IpRennoVexDevice
    */
    EcsReset = 16842758,

    /*
     * IntelliCom added
     * Full Name is: SystemPanelsAdded
     * Common device is: IpDevice
     */
    IntelliComPanelsAdded = 16842759,

    /*
     * IntelliCom removed
     * Full Name is: SystemPanelsRemoved
     * Common device is: IpDevice
     */
    IntelliComPanelsRemoved = 16842760,

    /*------------------------------------------------
     * PANEL INPUTS 0x02000000
    -------------------------------------------------*/

    PanelUnknown = 33554432,
    /// <summary>
    /// The panel group starts at 0x2000000, which is high byte 2, middle byte 0.
    /// </summary>
    PanelSystemLowAC = 33554433,
    PanelWalkTestStart = 33554434,
    PanelWalkTestEnd = 33554435,
    //33554436 (0X2000004) IS USED IN PHX
    
    /*
     * This signal has been updated. 
     * FullName is: PanelDownloadFailed
     * CommonDevice is: IpPanelDevice
     */
    PanelDownloadFailed = 33554436,

    /*
     * This signal has been updated. 
     * FullName is: PanelDownloadPassed
     * CommonDevice is: IpPanelDevice
     */
    PanelDownloadPassed = 33554437,

    /*
     * This signal has been updated. 
     * FullName is: PanelLocalConfigEditFailed
     * CommonDevice is: IpPanelDevice
     */
    PanelLocalConfigEditFailed = 33554438,

    /*
     * This signal has been updated. 
     * FullName is: PanelLocalConfigEditPassed
     * CommonDevice is: IpPanelDevice
     */
    PanelLocalConfigEditPassed = 33554439,

    /*
     * This signal has been updated. 
     * FullName is: PanelAddrProgBegin
     * CommonDevice is: IpPanelDevice
     */
    PanelAddrProgBegin = 33554440,

    /*
     * This signal has been updated. 
     * FullName is: PanelAddrProgEnd
     * CommonDevice is: IpPanelDevice
     */
    PanelAddrProgEnd = 33554441,

    /* DateTime force updated event confirmation. YYYY:MM:DD HH:MM:SS  */

    // Common device: IpPanelDevice
    PanelSystemTimeChanged = 33554442,

    // Common device: IpPanelDevice
    PanelSystemDateChanged = 33554443,

    /* Dialer-Activated (or Event) Automatic Communication Test Failure.
    Dialer -> Office Server */
    PanelDactReportFail = 33554444,

    /*
    Reference Code : 1535A-0
    Description    : The ACTest was forced automatically... */
    PanelManualTest = 33554445,

    /* Periodic Communication Test with result. Dialer -> Office Server */
    //bug 13080
    PanelPeriodicTestNormal = 33554446,
    /*
     The PanelPeriodicTestOffnormal event will only be used if the user
     changes the value of the corresponding Panel ConfigurationDefinition
     parameter Defs.Panels.ConfigurationDefPath.
     The panel will not transmit this event by default since the only use
     is in the shared Panel Event Log.
    */
    PanelPeriodicTestOffnormal = 33554447,

    // ReadDataFromCommPanel event
    /*
     * This signal has been updated. 
     * FullName is: PanelSystemPowerUp
     * CommonDevice is: IpPanelDevice
     */
    PanelSystemPowerUp = 33554448,

    // bug 19921
    PanelLoginFailed = 33554450,

    // bug 20014: Control Panel User Account
    PanelLoginSuccessful = 33554451,
    /// <summary>
    /// 33554449 (0x2000011) is not assigned between PanelSystemPowerUp and PanelLoginFailed.
    /// </summary>
    PanelHvacReset = 33554452,
    PanelSmokeControlTestStart = 33554453,
    PanelSmokeControlTestPass = 33554454,
    PanelSmokeControlManCtrlOn = 33554455,
    PanelSmokeControlManCtrlOff = 33554456,
    PanelSmokeControlManCtrlAuto = 33554457,
    PanelDriftAlert = 33554458,
    PanelPCConnectionLost = 33554459,
    /// <summary>
    /// Values up to PanelEcsControlRelinquished (0x2000025) stay under 0x2010000, where the PC
    /// connect group begins.
    /// </summary>
    PanelNetworkPanel = 33554460,
    PanelNetworkRevision = 33554461,

    /* Change 15252/15253 IntelliCom Test Plan: CR checksum test 4.2.2.3 */
    PanelIntelliComNotConfigured = 33554462,
    PanelFsaeManualControlOn = 33554463,
    PanelFsaeManualControlOff = 33554464,
    PanelFsaeManualControlAuto = 33554465,

    /* Change 15252/15253 IntelliCom: */
    PanelIntelliComVersionIncompatible = 33554466,
    PanelIntelliComSia = 33554467,

    /* ECS control/relinquishment panel inputs. */
    PanelEcsControlGranted = 33554468,
    PanelEcsControlRelinquished = 33554469,

    /*------------------------------------------------
     * PC CONNECT INPUTS 0x02 01 xx xx  
     * PC_REPORT_X                       SIGNAL_TYPE_PCCONNECT_XX
     -------------------------------------------------*/
    PCConnect01 = 33619968,
    /// <summary>
    /// Members without an initializer take the previous value plus one. PCConnect02 is 33619969,
    /// and PCConnect250 is 0x2010000 + 249 = 0x20100F9 (33620217). Inserting, removing or
    /// reordering a member here shifts every later code.
    /// </summary>
    PCConnect02,
    PCConnect03,
    PCConnect04,
    PCConnect05,
    PCConnect06,
    PCConnect07,
    PCConnect08,
    PCConnect09,
    PCConnect10,
    PCConnect11,
    PCConnect12,
    PCConnect13,
    PCConnect14,
    PCConnect15,
    PCConnect16,
    PCConnect17,
    PCConnect18,
    PCConnect19,
    PCConnect20,
    PCConnect21,
    PCConnect22,
    PCConnect23,
    PCConnect24,
    PCConnect25,
    PCConnect26,
    PCConnect27,
    PCConnect28,
    PCConnect29,
    PCConnect30,
    PCConnect31,
    PCConnect32,
    PCConnect33,
    PCConnect34,
    PCConnect35,
    PCConnect36,
    PCConnect37,
    PCConnect38,
    PCConnect39,
    PCConnect40,
    PCConnect41,
    PCConnect42,
    PCConnect43,
    PCConnect44,
    PCConnect45,
    PCConnect46,
    PCConnect47,
    PCConnect48,
    PCConnect49,
    PCConnect50,
    PCConnect51,
    PCConnect52,
    PCConnect53,
    PCConnect54,
    PCConnect55,
    PCConnect56,
    PCConnect57,
    PCConnect58,
    PCConnect59,
    PCConnect60,
    PCConnect61,
    PCConnect62,
    PCConnect63,
    PCConnect64,
    PCConnect65,
    PCConnect66,
    PCConnect67,
    PCConnect68,
    PCConnect69,
    PCConnect70,
    PCConnect71,
    PCConnect72,
    PCConnect73,
    PCConnect74,
    PCConnect75,
    PCConnect76,
    PCConnect77,
    PCConnect78,
    PCConnect79,
    PCConnect80,
    PCConnect81,
    PCConnect82,
    PCConnect83,
    PCConnect84,
    PCConnect85,
    PCConnect86,
    PCConnect87,
    PCConnect88,
    PCConnect89,
    PCConnect90,
    PCConnect91,
    PCConnect92,
    PCConnect93,
    PCConnect94,
    PCConnect95,
    PCConnect96,
    PCConnect97,
    PCConnect98,
    PCConnect99,
    PCConnect100,
    PCConnect101,
    PCConnect102,
    PCConnect103,
    PCConnect104,
    PCConnect105,
    PCConnect106,
    PCConnect107,
    PCConnect108,
    PCConnect109,
    PCConnect110,
    PCConnect111,
    PCConnect112,
    PCConnect113,
    PCConnect114,
    PCConnect115,
    PCConnect116,
    PCConnect117,
    PCConnect118,
    PCConnect119,
    PCConnect120,
    PCConnect121,
    PCConnect122,
    PCConnect123,
    PCConnect124,
    PCConnect125,
    PCConnect126,
    PCConnect127,
    PCConnect128,
    PCConnect129,
    PCConnect130,
    PCConnect131,
    PCConnect132,
    PCConnect133,
    PCConnect134,
    PCConnect135,
    PCConnect136,
    PCConnect137,
    PCConnect138,
    PCConnect139,
    PCConnect140,
    PCConnect141,
    PCConnect142,
    PCConnect143,
    PCConnect144,
    PCConnect145,
    PCConnect146,
    PCConnect147,
    PCConnect148,
    PCConnect149,
    PCConnect150,
    PCConnect151,
    PCConnect152,
    PCConnect153,
    PCConnect154,
    PCConnect155,
    PCConnect156,
    PCConnect157,
    PCConnect158,
    PCConnect159,
    PCConnect160,
    PCConnect161,
    PCConnect162,
    PCConnect163,
    PCConnect164,
    PCConnect165,
    PCConnect166,
    PCConnect167,
    PCConnect168,
    PCConnect169,
    PCConnect170,
    PCConnect171,
    PCConnect172,
    PCConnect173,
    PCConnect174,
    PCConnect175,
    PCConnect176,
    PCConnect177,
    PCConnect178,
    PCConnect179,
    PCConnect180,
    PCConnect181,
    PCConnect182,
    PCConnect183,
    PCConnect184,
    PCConnect185,
    PCConnect186,
    PCConnect187,
    PCConnect188,
    PCConnect189,
    PCConnect190,
    PCConnect191,
    PCConnect192,
    PCConnect193,
    PCConnect194,
    PCConnect195,
    PCConnect196,
    PCConnect197,
    PCConnect198,
    PCConnect199,
    PCConnect200,
    PCConnect201,
    PCConnect202,
    PCConnect203,
    PCConnect204,
    PCConnect205,
    PCConnect206,
    PCConnect207,
    PCConnect208,
    PCConnect209,
    PCConnect210,
    PCConnect211,
    PCConnect212,
    PCConnect213,
    PCConnect214,
    PCConnect215,
    PCConnect216,
    PCConnect217,
    PCConnect218,
    PCConnect219,
    PCConnect220,
    PCConnect221,
    PCConnect222,
    PCConnect223,
    PCConnect224,
    PCConnect225,
    PCConnect226,
    PCConnect227,
    PCConnect228,
    PCConnect229,
    PCConnect230,
    PCConnect231,
    PCConnect232,
    PCConnect233,
    PCConnect234,
    PCConnect235,
    PCConnect236,
    PCConnect237,
    PCConnect238,
    PCConnect239,
    PCConnect240,
    PCConnect241,
    PCConnect242,
    PCConnect243,
    PCConnect244,
    PCConnect245,
    PCConnect246,
    PCConnect247,
    PCConnect248,
    PCConnect249,
    /// <summary>
    /// This is the last PC connect code. Indexes 0xFA to 0xFFFF in middle byte 1 are left
    /// unassigned.
    /// </summary>
    PCConnect250,

    /*------------------------------------------------
     * PRINTER/LINK INPUTS 0x02 02 xx xx
     -------------------------------------------------*/

    /* USER Added Signal */
    PLinkUnknown = 33685504,
    /// <summary>
    /// The printer/link group starts at 0x2020000 (33685504), which is middle byte 2.
    /// </summary>
    PLinkLowBattery = 33685505,
    PLinkLowAc = 33685506,
    /* Event Forwarder no longer has a representation as a signal. */

    PLinkEarth = 33685507,
    PLinkBatteryCharger = 33685508,


    /* USER Added CMS */
    PLinkGeneric = 33685509,
    PLinkPrimaryAccount = 33685510,
    PLinkSecondaryAccount = 33685511,
    PLinkDactLine1Mon = 33685512,
    PLinkDactLine2Mon = 33685513,
    PLinkDialerEthernetLost = 33685514,
    PLinkDactLine1Comm = 33685515,
    PLinkDactLine2Comm = 33685516,

    /// <summary>
    /// Values 0x2020000 to 0x2020016 are written out explicitly, so reordering these lines keeps
    /// their codes.
    /// </summary>
    PLinkSpg1000PrinterOffLine = 33685517,
    PLinkSpg1000Rs232 = 33685518,
    PLinkSpg1000PrinterOutOfPaper = 33685519,
    PLinkSpgToPcSupervisionLost = 33685520,

    PLinkMc1000Client1 = 33685521,
    PLinkMc1000Client2 = 33685522,

    PLinkIntelliComCellularTrouble = 33685523,
    PLinkIntelliComEthernetTrouble = 33685524,
    PLinkIntelliViewTrouble = 33685525,
    PLinkRennoVexTrouble = 33685526,
    // 33685527 (0x2020017) is reserved for future use

    /*------------------------------------------------
     * PRINTER/LINK INPUTS 0x02 03 xx xx  
     * PL_PRITOCOL_TXT_X                     SIGNAL_TYPE_PLINK_IPPRIMA_XX   /10
     * PL_PRITOCOL_TXT_X                     SIGNAL_TYPE_PLINK_IPSECON_XX   /10
     *
     * PL_ACCALL_PRIACCT_NET_X		     SIGNAL_TYPE_PLINK_DACT_PRIACCT_XX /10
     * PL_ACCALL_SECACCT_NET_X               SIGNAL_TYPE_PLINK_DACT_SEACCT_XX /10
     -------------------------------------------------*/

    PLinkIPPrimaryAccount1 = 33751041,
    /// <summary>
    /// The IP account block starts at index 1 (0x2030001), not 0. Primary 1 to 64 run up to
    /// 0x2030040 (33751104). Each member counts up implicitly from the one before, so inserting or
    /// reordering a line renumbers everything after it.
    /// </summary>
    PLinkIPPrimaryAccount2, //bug 20907
    PLinkIPPrimaryAccount3,
    PLinkIPPrimaryAccount4,
    PLinkIPPrimaryAccount5,
    PLinkIPPrimaryAccount6,
    PLinkIPPrimaryAccount7,
    PLinkIPPrimaryAccount8,
    PLinkIPPrimaryAccount9,
    PLinkIPPrimaryAccount10,
    PLinkIPPrimaryAccount11,
    PLinkIPPrimaryAccount12,
    PLinkIPPrimaryAccount13,
    PLinkIPPrimaryAccount14,
    PLinkIPPrimaryAccount15,
    PLinkIPPrimaryAccount16,
    PLinkIPPrimaryAccount17,
    PLinkIPPrimaryAccount18,
    PLinkIPPrimaryAccount19,
    PLinkIPPrimaryAccount20,
    PLinkIPPrimaryAccount21,
    PLinkIPPrimaryAccount22,
    PLinkIPPrimaryAccount23,
    PLinkIPPrimaryAccount24,
    PLinkIPPrimaryAccount25,
    PLinkIPPrimaryAccount26,
    PLinkIPPrimaryAccount27,
    PLinkIPPrimaryAccount28,
    PLinkIPPrimaryAccount29,
    PLinkIPPrimaryAccount30,
    PLinkIPPrimaryAccount31,
    PLinkIPPrimaryAccount32,
    PLinkIPPrimaryAccount33,
    PLinkIPPrimaryAccount34,
    PLinkIPPrimaryAccount35,
    PLinkIPPrimaryAccount36,
    PLinkIPPrimaryAccount37,
    PLinkIPPrimaryAccount38,
    PLinkIPPrimaryAccount39,
    PLinkIPPrimaryAccount40,
    PLinkIPPrimaryAccount41,
    PLinkIPPrimaryAccount42,
    PLinkIPPrimaryAccount43,
    PLinkIPPrimaryAccount44,
    PLinkIPPrimaryAccount45,
    PLinkIPPrimaryAccount46,
    PLinkIPPrimaryAccount47,
    PLinkIPPrimaryAccount48,
    PLinkIPPrimaryAccount49,
    PLinkIPPrimaryAccount50,
    PLinkIPPrimaryAccount51,
    PLinkIPPrimaryAccount52,
    PLinkIPPrimaryAccount53,
    PLinkIPPrimaryAccount54,
    PLinkIPPrimaryAccount55,
    PLinkIPPrimaryAccount56,
    PLinkIPPrimaryAccount57,
    PLinkIPPrimaryAccount58,
    PLinkIPPrimaryAccount59,
    PLinkIPPrimaryAccount60,
    PLinkIPPrimaryAccount61,
    PLinkIPPrimaryAccount62,
    PLinkIPPrimaryAccount63,
    PLinkIPPrimaryAccount64,
    /// <summary>
    /// Secondary accounts follow straight on from Primary64, so Secondary1 is 0x2030041 (33751105)
    /// and Secondary64 is 0x2030080 (33751168).
    /// </summary>
    PLinkIPSecondaryAccount1,
    PLinkIPSecondaryAccount2,
    PLinkIPSecondaryAccount3,
    PLinkIPSecondaryAccount4,
    PLinkIPSecondaryAccount5,
    PLinkIPSecondaryAccount6,
    PLinkIPSecondaryAccount7,
    PLinkIPSecondaryAccount8,
    PLinkIPSecondaryAccount9,
    PLinkIPSecondaryAccount10,
    PLinkIPSecondaryAccount11,
    PLinkIPSecondaryAccount12,
    PLinkIPSecondaryAccount13,
    PLinkIPSecondaryAccount14,
    PLinkIPSecondaryAccount15,
    PLinkIPSecondaryAccount16,
    PLinkIPSecondaryAccount17,
    PLinkIPSecondaryAccount18,
    PLinkIPSecondaryAccount19,
    PLinkIPSecondaryAccount20,
    PLinkIPSecondaryAccount21,
    PLinkIPSecondaryAccount22,
    PLinkIPSecondaryAccount23,
    PLinkIPSecondaryAccount24,
    PLinkIPSecondaryAccount25,
    PLinkIPSecondaryAccount26,
    PLinkIPSecondaryAccount27,
    PLinkIPSecondaryAccount28,
    PLinkIPSecondaryAccount29,
    PLinkIPSecondaryAccount30,
    PLinkIPSecondaryAccount31,
    PLinkIPSecondaryAccount32,
    PLinkIPSecondaryAccount33,
    PLinkIPSecondaryAccount34,
    PLinkIPSecondaryAccount35,
    PLinkIPSecondaryAccount36,
    PLinkIPSecondaryAccount37,
    PLinkIPSecondaryAccount38,
    PLinkIPSecondaryAccount39,
    PLinkIPSecondaryAccount40,
    PLinkIPSecondaryAccount41,
    PLinkIPSecondaryAccount42,
    PLinkIPSecondaryAccount43,
    PLinkIPSecondaryAccount44,
    PLinkIPSecondaryAccount45,
    PLinkIPSecondaryAccount46,
    PLinkIPSecondaryAccount47,
    PLinkIPSecondaryAccount48,
    PLinkIPSecondaryAccount49,
    PLinkIPSecondaryAccount50,
    PLinkIPSecondaryAccount51,
    PLinkIPSecondaryAccount52,
    PLinkIPSecondaryAccount53,
    PLinkIPSecondaryAccount54,
    PLinkIPSecondaryAccount55,
    PLinkIPSecondaryAccount56,
    PLinkIPSecondaryAccount57,
    PLinkIPSecondaryAccount58,
    PLinkIPSecondaryAccount59,
    PLinkIPSecondaryAccount60,
    PLinkIPSecondaryAccount61,
    PLinkIPSecondaryAccount62,
    PLinkIPSecondaryAccount63,
    PLinkIPSecondaryAccount64,


    /// <summary>
    /// 33751170 is 0x2030082, which leaves 0x2030081 unassigned after PLinkIPSecondaryAccount64.
    /// This explicit start keeps the DACT codes fixed if the IP block above changes length.
    /// </summary>
    PLinkDactPrimaryAccount1 = 33751170,
    PLinkDactPrimaryAccount2,
    PLinkDactPrimaryAccount3,
    PLinkDactPrimaryAccount4,
    PLinkDactPrimaryAccount5,
    PLinkDactPrimaryAccount6,
    PLinkDactPrimaryAccount7,
    PLinkDactPrimaryAccount8,
    PLinkDactPrimaryAccount9,
    PLinkDactPrimaryAccount10,
    PLinkDactPrimaryAccount11,
    PLinkDactPrimaryAccount12,
    PLinkDactPrimaryAccount13,
    PLinkDactPrimaryAccount14,
    PLinkDactPrimaryAccount15,
    PLinkDactPrimaryAccount16,
    PLinkDactPrimaryAccount17,
    PLinkDactPrimaryAccount18,
    PLinkDactPrimaryAccount19,
    PLinkDactPrimaryAccount20,
    /// <summary>
    /// This follows implicitly from DactPrimary20 (0x2030095), so Secondary1 is 0x2030096 and
    /// Secondary20 is 0x20300A9 (33751209).
    /// </summary>
    PLinkDactSecondaryAccount1,
    PLinkDactSecondaryAccount2,
    PLinkDactSecondaryAccount3,
    PLinkDactSecondaryAccount4,
    PLinkDactSecondaryAccount5,
    PLinkDactSecondaryAccount6,
    PLinkDactSecondaryAccount7,
    PLinkDactSecondaryAccount8,
    PLinkDactSecondaryAccount9,
    PLinkDactSecondaryAccount10,
    PLinkDactSecondaryAccount11,
    PLinkDactSecondaryAccount12,
    PLinkDactSecondaryAccount13,
    PLinkDactSecondaryAccount14,
    PLinkDactSecondaryAccount15,
    PLinkDactSecondaryAccount16,
    PLinkDactSecondaryAccount17,
    PLinkDactSecondaryAccount18,
    PLinkDactSecondaryAccount19,
    PLinkDactSecondaryAccount20,

    /// <summary>
    /// 33816576 is 0x2040000, which opens middle-byte group 4 of the panel range.
    /// </summary>
    PanelSmokeControlManualOverride = 33816576,
    PanelFsaeControlManualOverride = 33816577,
    /// <summary>
    /// 33882113 is 0x2050001, so this group indexes from 1, like the IP account block.
    /// </summary>
    PanelZoneBasedSmokeControlNormalIndicator = 33882113,
    PanelZoneBasedSmokeControlFaultIndicator = 33882114,
    PanelZoneBasedSmokeControlOpenOnStatusInput = 33882115,
    PanelZoneBasedSmokeControlClosedOffStatusInput = 33882116,
    PanelZoneBasedSmokeControlManualCommandedOn = 33882117,
    PanelZoneBasedSmokeControlManualCommandedOff = 33882118,
    PanelZoneBasedSmokeControlManualAuto = 33882119,

    /// <summary>
    /// 33947648 is 0x2060000, index 0 of middle-byte group 6.
    /// </summary>
    ReleaseInfo = 33947648,

    /// <summary>
    /// 0x2070000 on: panel events that Fenrevel.FenrevelServer PanelRoute signals and the types above do not name
    /// (middle-byte group 7, next after ReleaseInfo's). None has an entry in SignalTypes.
    /// </summary>
    Acknowledge = 34013184,
    AuxiliaryIfMinusToPlus,
    City24Hr,
    ClassxEnabled,
    ControlLedOn,
    ControlLedOff,
    Earthquake,
    FireService,
    GroundFault,
    KeyswitchDelayed,
    Prealarm,
    RelayEnable,
    ResetSilence,
    SecondStageEnable,
}
