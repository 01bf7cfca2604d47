/*
 * Unsigned 32-bit function bits 0 to 3 for the RS-232 port, which can be combined.
 * EventsPrintedAsXml is bit 3, value 8.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SpgRs232Function : uint
    {
        EventPrintingEnabled = 1 << 0,

        ExaxEnabled = 1 << 1,

        AesSubscriberEnabled = 1 << 2,

        EventsPrintedAsXml = 1 << 3,
    }
}
