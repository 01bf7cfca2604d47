/*
 * Unsigned 32-bit supervision flags: bit 0 is out of paper, and bit 1 is offline.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SpgParallelSupervisionFlags : uint
    {
        OutOfPaperSupervision = 1 << 0,
        OfflineSupervision = 1 << 1,
    }
}
