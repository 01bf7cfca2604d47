/*
 * Numbers panel trouble kinds by declaration order, and IServerPanelConnection.OnEvent and
 * ITcpServer.SendEvent carry these numbers as a plain int troubleType.
 */
namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Possible values for panel trouble events.
    /// </summary>
    public enum EventPanelTroubleEnum
    {
        /// <summary>
        /// Unknown is 0 and each later member takes the next number, for example
        /// PanelIntellicomNotConnected is 30, Fire 31 and SlcLinkConnectionTrouble 36; reordering
        /// changes what a number received as troubleType means.
        /// </summary>
        Unknown,
        SystemLowAC,
        WalkTestStart,
        WalkTestEnd,
        DownloadFailed,
        DownloadPassed,
        LocalConfigEditFailed,
        LocalConfigEditPassed,
        AddrProgBegin,
        AddrProgEnd,
        SystemTimeChanged,
        SystemDateChanged,
        DACTReportFail,
        ManualTest,
        PeriodicTestNormal,
        PeriodicTestOffnormal,
        SystemPowerUp,
        FireDrill,
        LoginFailed,
        LoginSuccessful,
        HVACReset,
        SmkCtrlTestStart,
        SmkCtrlTestPass,
        SmkCtrlManCtrlOn,
        SmkCtrlManCtrlOff,
        SmkCtrlManCtrlAuto,
        DriftAlert,
        PCConnectionLost,
        PanelNetworkPanel,
        PanelNetworkRevision,
        PanelIntellicomNotConnected,
        /// <summary>
        /// Panel troubles Fenrevel.FenrevelServer PanelRoute names, after those above.
        /// </summary>
        Fire,
        Earthquake,
        Service,
        Alarm,
        Supervisory,
        SlcLinkConnectionTrouble
    }
}
