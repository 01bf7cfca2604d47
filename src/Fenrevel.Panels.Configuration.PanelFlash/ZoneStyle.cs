/*
 * Zone style codes stored as a byte: 0 is unused, and 1 to 28 are numbered in order without gaps.
 * Four alert styles then follow from 250.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum ZoneStyle : byte
    {
        Unused = 0,
        Alarm,
        Supervisory,
        PositiveAlarmSequence,
        Aux,
        Releasing,
        Firedrill,
        SystemAlarm,
        SystemSupervisory,
        SystemTrouble,
        AlarmSignal,
        Alert,
        Waterflow,
        CoAlarm,
        CoSupervisory,
        SmokeControl,
        Ecs,
        NetworkPage,
        Trouble,
        Fsae,
        FireCycle,
        Tamper,
        LowAirSupervisory,
        HighAirSupervisory,
        Abort,
        LinHeat,
        LowAirAlarm,
        ManualDump,
        ComboAlarmSupervisory,
        /// <summary>
        /// Alert styles jump to 250, so AlertTornado is 251, AlertProcess 252 and AlertSecurity
        /// 253. Codes 29 to 249 have no member.
        /// </summary>
        AlertMedical = 250,
        AlertTornado,
        AlertProcess,
        AlertSecurity,
    }
}
