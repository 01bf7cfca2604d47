/*
 * Unsigned 32-bit RS-232 flags in which only bit 0, supervision, is named.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SpgRs232Flags : uint
    {
        SpgRs232Supervision = 1 << 0,
    }
}
