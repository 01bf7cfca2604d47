/*
 * Bit shift counts for the top two bytes of an int; for example, 1 << 24 is 16777216.
 */
namespace Fenrevel.RennoVex.StaticTypes;

internal static class ValueShift
{
    internal const int HighByte = 24;

    internal const int MiddleByte = 16;
}
