/*
 * Sixteen-bit delivery options in bits 7 to 10. Bits 0 to 6 have no named member.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum IPDialerTargetDeliveryFlags : ushort
    {
        IncludeTimeStamp = 128,
        IncludeMacAddress = 256,
        MultiPanelAccount = 512,
        IntellicomUl = 1024,
    }
}
