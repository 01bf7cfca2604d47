/*
 * Sixteen-bit system flags, where bit 0 enables SNTP time synchronization.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SystemFlags : ushort
    {
        EnableSntp = 1,
    }
}
