/*
 * Sixteen-bit flags choosing reminder email attachments: history, status, or both (value 3).
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum ReminderEmailFlags : ushort
    {
        AttachHistory = 1,
        AttachStatus = 2,
    }
}
