/*
 * Byte-sized; only 0, 254 and 255 are named, and other bytes still cast.
 */
namespace Fenrevel.Panels.Common;

public enum Slc : byte
{
    None = 0,
    All = 254,
    Builtin = 255
}
