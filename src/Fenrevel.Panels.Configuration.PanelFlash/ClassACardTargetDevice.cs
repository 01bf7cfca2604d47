/*
 * Combinable ushort bit flags naming Slc and PLink card targets.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum ClassACardTargetDevice : ushort
    {
        Slc = 0x01,
        PLink = 0x02
    }
}
