/*
 * Byte flags; None, zero, is the state with InUse clear.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum CrossZoneDefinitionFlags : byte
    {
        None = 0,
        InUse = 0x01
    }
}
