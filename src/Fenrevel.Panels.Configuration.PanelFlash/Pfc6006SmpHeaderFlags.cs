/*
 * Sixteen-bit header flags in which only bit 7 (0x0080) is named.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Pfc6006SmpHeaderFlags : ushort
    {
        AuxiliaryPowerResetEnabled = 0x0080,
    }
}
