/*
 * Bit options for a 16-bit word. Bits 1 to 3 are not independent flags; together they hold a small
 * expander number.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum Fft1000Flags : ushort
    {
        UseOnBoardPower = 1,
        PhoneExpanderNumBit1 = 2,
        PhoneExpanderNumBit2 = 4,
        PhoneExpanderNumBit3 = 8,
        PhoneCircuitClass = 16,
        /// <summary>
        /// 14 is 2 + 4 + 8, which covers bits 1 to 3. Masking and then shifting right by 1 gives a
        /// number from 0 to 7. For example, 10 gives (10 &amp; 14) &gt;&gt; 1 = 5.
        /// </summary>
        PhoneExpanderMask = 14,
        PhoneExpanderShift = 1,
    }
}
