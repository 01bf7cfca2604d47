/*
 * Sixteen-bit building flags, where bit 0 marks the building entry as in use.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum NetworkBuildingFlags : ushort
    {
        NetworkBuildingInUse = 1,
    }
}
