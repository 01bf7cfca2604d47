namespace Fenrevel.RennoVex.StaticTypes
{
    /// <summary>
    /// Values of the panel link's XML messages: the error code of a command response and the
    /// category of a cached panel event.
    /// </summary>
    public static class RennoVex
    {
        public enum RennoVexError
        {
            NoError = 0,
            Error = 1,
        }

        public enum EventCategory
        {
            FireAlarm,
            MonitoredAlarm,
            PreAlarm,
            SecurityAlarm,
            SupervisoryAlarm,
            SilenceOn,
            SilenceOff,
            Resoundable24Hour,
            Security,
            FireTrouble,
            HardwareTrouble,
        }
    }
}
