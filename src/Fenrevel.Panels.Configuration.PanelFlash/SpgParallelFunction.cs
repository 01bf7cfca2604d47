/*
 * Unsigned 32-bit function flags for the Spg parallel setting; only bit 0 is named.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SpgParallelFunction : uint
    {
        SpgParallelEventPrintingEnabledFlag = 1 << 0,
    }
}
