using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Report flags of a panel event; Fenrevel.Panels.Common's event queue sets 0x02 when a client acknowledges it.
    /// </summary>
    public static class PanelEvent
    {
        [Flags]
        public enum EventFlags : ushort
        {
            AckedByIntellicom = 0x02,
        }
    }
}
