/*
 * Byte flags: bit 0 marks a tone message, and bit 1 marks a synthesized tone.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum MessageBlockFlags : byte
    {
        MessageIsAToneType = 1 << 0,
        ToneIsASynthesizedType = 1 << 1,
    }
}
