/*
 * Sixteen-bit system options in bits 0 to 9, each independent. For example, 33 (0x0021) sets
 * AutoDstAdjustment and AmPmTimeDisplay. Bits 10 to 15 have no name.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SystemOptionFlags : ushort
    {
        AutoDstAdjustment = 1,
        StrobesActiveWhenSilenced = 2,
        EnablePwrLineClockSync = 4,
        UseDayNightSensitivity = 8,
        UseCustomIdleDisplay = 16,
        AmPmTimeDisplay = 32,
        FenrevelGraphics = 64,
        EnableCo2Pzt = 128,
        LowTempIsSupervisory = 256,
        TwentyFourHourResoundDisabled = 512,
    }
}
