/*
 * Ushort bit flags marking a client entry in use and shown on host.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum ClientDataClientFlags : ushort
    {
        InUse = 0x0001,
        DisplayOnHost = 0x0002
    }
}
