namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// Categories of Trouble that can occur.
/// </summary>
public enum TroubleCondition
{
    /// <summary>
    /// The values mean different things: MonitorCommTrouble is the serial board link, and
    /// MotherboardCommTrouble is the SNMP agent link.
    /// </summary>
    MonitorCommTrouble,
    MotherboardCommTrouble,
    Fan1Trouble,
    Fan2Trouble,
    Fan3Trouble,
}
