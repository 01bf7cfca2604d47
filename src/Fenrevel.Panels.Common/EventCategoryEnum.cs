namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Event category; the kind of event that triggered this.
    /// </summary>
    public enum EventCategoryEnum
    {
        /// <summary>
        /// Unknown is zero and the default; values are implicit, so new members belong at the end.
        /// </summary>
        Unknown,
        PanelTrouble,
        PLinkTrouble,
        PointTrouble,
        Fire,
        Waterflow,
        Supervisory,
        InputAux,
        CO,
        COSupervisory,
        MedAlert,
        TornadoAlert,
        ProcessAlert,
        SecurityAlert,
        Reset,
        Silence,
        AlarmSignal,
        Unsilenced,
        PartialSilence,
        FullSilence,
        EcsAlarm,
        EcsPointTrouble,
        EcsReset,
        Active,
        SmokeControl,
        Restore,
        Cancel,
        RemoteDevice,
        Disable,
        /// <summary>
        /// Categories Fenrevel.FenrevelServer PanelRoute turns into signals, after those above.
        /// </summary>
        GetPanelStatus,
        TbEvent,
        ResetSilence,
        OverrideStatus,
        ResetTb,
        AcknowledgeTb,
        City24Hour,
        GroundFault,
        Prealarm,
        KeyswitchDelayed,
        SecondStageEnable,
        ClassxEnabled,
        RelayEnable
    }
}
