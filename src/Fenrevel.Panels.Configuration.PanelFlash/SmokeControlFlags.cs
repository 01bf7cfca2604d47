/*
 * Sixteen-bit smoke control flags whose only named bit, bit 0, is OffNormalIsSupervisory.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SmokeControlFlags : UInt16
    {
        OffNormalIsSupervisory = 1,
    }
}
