/*
 * Per-point option byte with five independent bits valued 1 through 16. For example, 18 means
 * AlarmVerification plus ClassAEnabled.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum PointDataFlags : byte
    {
        Supervisory = 1,
        AlarmVerification = 2,
        LowTempTrouble = 4,
        SlcBlinkDisabled = 8,
        ClassAEnabled = 16,
    }
}
