/*
 * A flag word stored as an unsigned 32-bit value, in which only bit 0 has a name.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Fib1000Flags : uint
    {
        FiberClassA = 1,
    }
}
