/*
 * Gives each value kind a numeric code: 0x0 to 0xa for the single-value kinds, 0xe for Array and
 * 0xf for Struct, leaving 0xb to 0xd unassigned.
 */
using System;

namespace Fenrevel.RennoVex.Protocols.Runtime
{
    public enum CGTag
    {
        Byte     = 0x0,
        Enum     = 0x1,
        Int      = 0x2,
        Unsigned = 0x3,
        Llong    = 0x4,
        Ullong   = 0x5,
        Float    = 0x6,
        Double   = 0x7,
        Wstring  = 0x8,
        Uri      = 0x9,
        Time     = 0xa,
        Array    = 0xe,
        Struct   = 0xf
    }
}
