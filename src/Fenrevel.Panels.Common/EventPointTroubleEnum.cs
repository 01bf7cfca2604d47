/*
 * Numbers point trouble kinds from Unknown 0 to Disabled 17, carried as the int troubleType of
 * panel events.
 */
namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Possible values for point trouble events.
    /// </summary>
    public enum EventPointTroubleEnum
    {
        Unknown,
        Missing,
        PwrLimit,
        DblAddr,
        XtraPoint,
        WrongType,
        Dirty,
        SensorFault,
        DCFault,
        LowTemp,
        DcrErr,
        EndOfLife,
        Cover,
        Fault,
        Open,
        DrtsFlt,
        Shorted,
        Disabled
    }
}
