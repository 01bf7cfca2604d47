/*
 * Numbers PLink trouble kinds in declaration order, from Unknown at 0 to IntelliComEthernetLost at
 * 20, so inserting a member shifts the later values.
 */
namespace Fenrevel.Panels.Common
{
    public enum EventPLinkTroubleEnum
    {
        Unknown,
        LowBattery,
        LowAC,
        Earth,
        BatteryCharger,
        Generic,
        PrimaryTarget,
        SecondaryTarget,
        DACTLine1Mon,
        DACTLine2Mon,
        DialerEthernetLost,
        DACTLine1Comm,
        DACTLine2Comm,
        SPG1000PrinterOffline,
        SPG1000RS232,
        SPG1000PrinterOutOfPaper,
        SPGToPCSupervisionLost,
        MC1000Client1,
        MC1000Client2,
        IntelliComCellularLost,
        IntelliComEthernetLost
    }
}
