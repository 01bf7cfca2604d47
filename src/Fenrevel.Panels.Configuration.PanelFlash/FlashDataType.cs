/*
 * Sixteen-bit type codes for flash records, grouped by range. Values 0 to 10 are bookkeeping
 * records, the 100s are panel-wide settings, and 200 to 239 are per-device records. 240 and 241
 * are further record kinds, and 65535 marks encrypted content. A stored code that falls in a gap
 * has no named member.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum FlashDataType : ushort
    {
        /// <summary>
        /// Zero is the Erased tag, so a record whose type reads 0 is grouped here and not under any
        /// configured kind.
        /// </summary>
        Erased = 0,

        Option = 1,

        Progress = 2,

        /// <summary>
        /// Codes 3 to 9 have no member; the next tag after Progress is 10.
        /// </summary>
        SoftwareAndVersion = 10,

        /// <summary>
        /// The panel-wide settings band starts at 100.
        /// </summary>
        Ethernet = 100,
        MacAddress = 101,
        EmailAccount = 102,

        /// <summary>
        /// 103 is skipped, so ids jump straight from EmailAccount (102) to SystemOptions (104).
        /// </summary>
        SystemOptions = 104,
        UserProfile = 105,

        Zone = 106,
        JobDetails = 107,
        ZoneAssignmentPool = 108,
        EmailReporting = 109,
        CrossZone = 110,
        /// <summary>
        /// 111 has no member; CrossZone is 110 and EmailReminder is 112.
        /// </summary>
        EmailReminder = 112,
        SmokeControl = 113,
        VoiceZoneOptions = 114,
        AudioPatterns = 115,
        AudioMessages = 116,
        FsaeOptions = 117,

        /// <summary>
        /// Device record tags run one apart from 200 up to 239 with no gaps.
        /// </summary>
        Keypad = 200,
        PowerSupply = 201,
        SlcLoop = 202,
        Dialer = 203,
        ClassACard = 204,
        Psn1000PowerSupply = 205,
        Pfc6500PowerSupply = 206,
        IPDialer = 207,
        Drv50 = 208,
        Rly5 = 209,
        Led16 = 210,
        Fcb1000 = 211,
        Spg1000 = 212,
        Fib1000 = 213,
        Pfc6006Smp = 214,
        Gen2SlcLoop = 215,
        Mc1000HostSide = 216,
        Mc1000ClientSide = 217,
        Pfc4064Conv = 218,
        Idc6Conv = 219,
        ProgrammableBoardRelay = 220,
        OemCodeOptions = 221,
        ProgrammableEols = 222,
        NetworkDefinition = 223,
        UserBuildingAccess = 224,
        ZonePanelReference = 225,
        NetworkAnnunciator = 226,
        PseudoPoint = 227,
        Nce1000 = 228,
        DialerAccountPanelMask = 229,
        IPDialerAccountPanelMask = 230,
        Ncf1000 = 231,
        DistributedAmpSingleChannel = 232,
        DistributedAmpDualChannel = 233,
        Vm1000 = 234,
        Rm1000 = 235,
        Fft1000 = 236,
        ConvIdc7 = 237,
        Psk1000 = 238,
        Scui1000 = 239,

        /// <summary>
        /// 240 and 241 sit directly after the last device tag, 239.
        /// </summary>
        Blob = 240,
        CommandButton = 241,

        /// <summary>
        /// 65535 is the all-ones ushort and the largest value the field can hold, set well apart
        /// from every other tag.
        /// </summary>
        Encrypted = 65535,
    }
}
