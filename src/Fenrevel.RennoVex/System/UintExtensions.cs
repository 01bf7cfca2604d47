/*
 * Unpacks a 0xRRGGBB uint into an opaque color; 0x336699 gives R 0x33, G 0x66, B 0x99.
 */
using System.Windows.Media;

namespace System;

public static class UIntExtensions
{
    public static Color ToColor(this uint source)
    {
        return Color.FromRgb((byte)(source >> 16 & 0xFF), (byte)(source >> 8 & 0xFF), (byte)(source & 0xFF));
    }
}
