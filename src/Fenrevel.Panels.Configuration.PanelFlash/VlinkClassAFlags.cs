/*
 * Byte flags: bits 0 and 1 mark Class A on the first and second Vlink.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum VlinkClassAFlags : byte
    {
        Vlink1ClassAFlag = 1 << 0,
        Vlink2ClassAFlag = 1 << 1,
    }
}
