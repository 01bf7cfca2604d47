/*
 * Byte with four single-bit members, _1 to _4, occupying bits 0 to 3.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Sb24Flags : byte
    {
        _1 = 1,
        _2 = 2,
        _3 = 4,
        _4 = 8,
    }
}
