/*
 * Sixteen-bit header flags. Bit 0 enables Class A for the P-link, and bits 1 to 3 each enable
 * Class A for one pair of six NAC outputs.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Psn1000HeaderFlags : ushort
    {
        PLinkClassAEnabled = 1,
        NacOneNacTwoClassAEnabled = 2,
        NacThreeNacFourClassAEnabled = 4,
        NacFiveNacSizClassAEnabled = 8,
    }
}
