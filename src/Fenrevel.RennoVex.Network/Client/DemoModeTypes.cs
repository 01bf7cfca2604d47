using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The object types of the demo panel that DemoModeRoute shows, as catalogue types.
    /// </summary>
    internal static class ObjectTypeIdConst
    {
        public const ObjectTypeId ch_NoObjectType = ObjectTypeId.Unknown;
        public const ObjectTypeId ch_NetworkRouteRennoVexwork = ObjectTypeId.RennoVexServer;
        public const ObjectTypeId ch_PanelClassicType = ObjectTypeId.Afc100;
        public const ObjectTypeId ch_PowerSupplyType = ObjectTypeId.PLinkPowerSupply;
        public const ObjectTypeId ch_PAD_SLCEType = ObjectTypeId.PLinkSlcLoop;
        public const ObjectTypeId ch_CoStateType = ObjectTypeId.ContactInputCoAlarm;
        public const ObjectTypeId ch_DiffThermStateType = ObjectTypeId.AddrDetectorHeatCombo;
        public const ObjectTypeId ch_PhotoelecStateType = ObjectTypeId.AddrDetectorPhotoHeat;
        public const ObjectTypeId ch_PhotoelecType = ObjectTypeId.AddrDetectorPhoto;
        public const ObjectTypeId ch_ManualPullType = ObjectTypeId.ContactInputPullStation;
        public const ObjectTypeId ch_ManualPullStateType = ObjectTypeId.ContactInputFireAlarm;
        public const ObjectTypeId ch_StrobeType = ObjectTypeId.ConvNacGentexSync;
        public const ObjectTypeId ch_StrobeOutputType = ObjectTypeId.ConvNacWheelockSync;
        public const ObjectTypeId ch_NACType = ObjectTypeId.ConvNacGeneralPurpose;
        public const ObjectTypeId ch_SounderType = ObjectTypeId.AddrSounderBase;
        public const ObjectTypeId ch_RelayType = ObjectTypeId.AddrRelayGeneralPurpose;
        public const ObjectTypeId ch_ZoneType = ObjectTypeId.AlarmZone;
        public const ObjectTypeId ch_ZoneGroupType = ObjectTypeId.AddrZoneModule;
        public const ObjectTypeId ch_LightShowType = ObjectTypeId.ProgrammableRelay;
        public const ObjectTypeId ch_HoistwayLightsType = ObjectTypeId.GeneralPurposeOutput;
        public const ObjectTypeId ch_HoistwayOnRelayType = ObjectTypeId.SmkCtrlOpenOnRelay;
        public const ObjectTypeId ch_HoistwayOffRelayType = ObjectTypeId.SmkCtrlClosedOffRelay;
        public const ObjectTypeId ch_HoistwayManualOnType = ObjectTypeId.ContactInputSmkCtrlManualOpenOn;
        public const ObjectTypeId ch_HoistwayManualOffType = ObjectTypeId.ContactInputSmkCtrlManualClosedOff;
    }

    /// <summary>
    /// The signal types that DemoModeRoute sends, as catalogue types.
    /// </summary>
    internal static class SignalTypeIdConst
    {
        public const SignalTypeId ch_NoSignalType = SignalTypeId.Unknown;
        public const SignalTypeId ch_AlarmSignalType = SignalTypeId.FireAlarm;
        public const SignalTypeId ch_SilenceSignalType = SignalTypeId.Silence;
        public const SignalTypeId ch_ResetSignalType = SignalTypeId.Reset;
        public const SignalTypeId ch_ZoneSignalType = SignalTypeId.InputActivation;
        public const SignalTypeId ch_PointSignalType = SignalTypeId.Disabled;
    }
}
