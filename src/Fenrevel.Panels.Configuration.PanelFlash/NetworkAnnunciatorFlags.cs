/*
 * Signed 32-bit flag word whose only named bit, bit 0, is Enabled.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum NetworkAnnunciatorFlags : Int32
    {
        Enabled = 1,
    }
}
