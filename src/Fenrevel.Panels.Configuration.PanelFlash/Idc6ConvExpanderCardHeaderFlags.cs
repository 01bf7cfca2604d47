/*
 * Sixteen-bit header flags. Each of bits 0 to 2 enables Class A for one pair of inputs, covering
 * six inputs in total.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Idc6ConvExpanderCardHeaderFlags : ushort
    {
        InputOneInputTwoClassAEnabled = 1,
        InputThreeInputFourClassAEnabled = 2,
        InputFiveInputSixClassAEnabled = 4,
    }
}
