/*
 * Byte mask selecting what email reports include, plus a remote access bit.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum EmailReportEventMask : byte
    {
        ReportAlarms = 0x01,
        ReportTroubles = 0x02,
        ReportSupervisory = 0x04,
        ReportTest = 0x08,
        PeriodicEventHistory = 0x10,
        PeriodicDetectorStatus = 0x20,
        AllowRemoteAccess = 0x40,
        /// <summary>
        /// Events is 0x0F and HistoryAndStatus is 0x30; 0x40 belongs to neither group.
        /// </summary>
        Events = ReportAlarms | ReportTroubles | ReportSupervisory | ReportTest,
        HistoryAndStatus = PeriodicEventHistory | PeriodicDetectorStatus
    }
}
