/*
 * Ushort header flags; PrimaryReportingTechnology is zero, the value with IPDialerEnabled clear.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum Fcb1000HeaderFlags : ushort
    {
        PrimaryReportingTechnology = 0x00,
        IPDialerEnabled = 0x01
    }
}
