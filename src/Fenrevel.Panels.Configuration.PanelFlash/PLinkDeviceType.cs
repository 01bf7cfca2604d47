namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum PLinkDeviceType : byte
    {
        /// <summary>
        /// Values 0 to 2 are not defined. Each name after an explicit value counts up from the one
        /// before it, so SlcLoop is 5.
        /// </summary>
        LcdAnnunciator2X16 = 3,
        FenrevelDact = 4,
        SlcLoop,
        PwrSupply,
        ClassACard,
        Ca6500ClassACard,
        LcdAnnunciator4X40,

        /// <summary>
        /// This is 10 because it follows LcdAnnunciator4X40 at 9.
        /// </summary>
        Psn1000PowerSupply,
        Pfc6500IntPowerSupply,
        IPDialer,
        Drv50,
        Rly5,
        Led16,
        Fcb1000,
        Spg1000,
        Fib1000,
        Pfc6006Smp,
        Gen2SlcLoop,
        Mc1000HostSide,
        Mc1000ClientSide,
        InsPv,
        AesInterface,
        Pfc4064IntPowerSupply,
        ConvIdc6,
        LcdAnnunciator4X20,
        Ud2000Dact,

        /// <summary>
        /// Fixed at 32, which leaves 30 and 31 unnamed. Ud2000Dact is 29.
        /// </summary>
        PseudoPoint = 32,
        Nce1000,
        Ncf1000,
        DistributedAmpSingleChannel,
        DistributedAmpDualChannel,
        Vm1000,
        Rm1000,
        Fft1000,
        Fft1000Expander,
        /// <summary>
        /// Fixed at 42, one past Fft1000Expander at 41. The explicit value keeps it there even if
        /// entries before it change.
        /// </summary>
        IntegratedAmplifier = 42,
        Psk1000,
        Scui1000,

        /// <summary>
        /// Device types that Fenrevel.Panels.Common and Fenrevel.RennoVex test for but that this product's panels do not report; they sit
        /// apart from the panel's own values so no record matches them.
        /// </summary>
        Remote_Annunciator_Or_XRM = 200,
        ModeIO_or_ModeIII_P_LINK,
        ModeIII_P_LINK_2,
        SPN_1000,
        FPP,
        Tri_Voice_Power_Supply,
        Nvrn,
        Nvrn24,
        Keypad,
        Pad,
        FourPairResistiveExpander,
        // device types Fenrevel.FenrevelServer PanelRoute reports account troubles of as zone signals
        AdvancedDigitalNotificationAppliance,
        MS7528FF16,
        MS7428FF16,
        TIM,
    }
}
