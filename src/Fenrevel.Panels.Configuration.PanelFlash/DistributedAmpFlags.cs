/*
 * Ushort bit flags for a distributed amplifier: three backup-scheme bits, an output voltage select
 * bit and one Class A or B select bit per circuit.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum DistributedAmpFlags : ushort
    {
        NoBackupScheme = 0x0001,
        InternalBackup = 0x0002,
        ExternalBackup = 0x0004,
        OutputVoltageSelect = 0x0008,
        /// <summary>
        /// Circuit n uses bit 0x0010 &lt;&lt; (n - 1), so circuit 8 is 0x0800.
        /// </summary>
        Circuit1ClassAOrBSelect = 0x0010,
        Circuit2ClassAOrBSelect = 0x0020,
        Circuit3ClassAOrBSelect = 0x0040,
        Circuit4ClassAOrBSelect = 0x0080,
        Circuit5ClassAOrBSelect = 0x0100,
        Circuit6ClassAOrBSelect = 0x0200,
        Circuit7ClassAOrBSelect = 0x0400,
        Circuit8ClassAOrBSelect = 0x0800
    }
}
