/*
 * Byte mask choosing which event classes an entry reports. The bits combine; for example, 5 means
 * alarms plus supervisories.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum IPDialerTableEntryEventMask : byte
    {
        ReportAlarms = 1,
        ReportTroubles = 2,
        ReportSupervisories = 4,
    }
}
