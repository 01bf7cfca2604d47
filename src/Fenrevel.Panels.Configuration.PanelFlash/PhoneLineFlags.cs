/*
 * Byte of phone line options in bits 0 to 3. Bit 3 is set to turn dial tone detection off, which
 * is the inverse sense of the other bits.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum PhoneLineFlags : byte
    {
        AnsMachBypassEnabled = 1 << 0,
        LineMonitorEnabled = 1 << 1,
        LineEnabled = 1 << 2,
        DialToneDetectionDisabled = 1 << 3,
    }
}
