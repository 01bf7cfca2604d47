/*
 * Byte of eight zone options that together fill every bit, from 0x01 to 0x80. 0xFF sets all of
 * them, and 0x05 means Silenceable plus Latching.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum ZoneFlags : byte
    {
        Silenceable = 0x01,
        Local = 0x02,
        Latching = 0x04,
        ManualReleaseAbortAllowed = 0x08,
        HeatsAreRateOfRise = 0x10,
        AlertsAreSilent = 0x20,
        SoakTimerIn6SecUnits = 0x40,
        EcsFireOverride = 0x80
    }
}
