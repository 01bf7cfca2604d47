/*
 * Sixteen-bit panel flags, where bit 0 marks the panel entry as in use.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum NetworkPanelFlags : ushort
    {
        NetworkPanelInUse = 1,
    }
}
