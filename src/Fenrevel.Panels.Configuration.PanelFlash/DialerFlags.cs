/*
 * Byte flag sets for dialer table entries, dialer targets and reported event classes.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum DialerTableEntryFlags : byte
    {
        AccountInUseFlag = 0x01
    }
    [Flags]
    public enum DialerTargetFlags : byte
    {
        /// <summary>
        /// ReportByPanel is zero: it is the value when neither ReportByZone nor ReportByPoint is
        /// set, and HasFlag(ReportByPanel) is always true.
        /// </summary>
        ReportByPanel = 0x00,
        ReportByZone = 0x01,
        ReportByPoint = 0x02,
        SiaFormat = 0x04,
        ReportTests = 0x08,
        SiaLimitedFormat = 0x10
    }
    [Flags]
    public enum DialerTableEventMask : byte
    {
        ReportAlarms = 0x01,
        ReportTroubles = 0x02,
        ReportSupervisories = 0x04,
        IsActive = 0x80
    }
}
