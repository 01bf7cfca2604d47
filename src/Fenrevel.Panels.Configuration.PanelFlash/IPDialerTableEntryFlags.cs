/*
 * Byte flags for a table entry, where bit 0 marks the account as in use.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum IPDialerTableEntryFlags : byte
    {
        AccountInUseFlag = 1,
    }
}
