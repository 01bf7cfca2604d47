/*
 * Byte of relay control bits 0 to 4, one bit per condition. Several can be set together; for
 * example, 5 means alarm plus trouble.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum ProgrammableRelayType : byte
    {
        AlarmRelayControl = 1 << 0,
        SupervisoryRelayControl = 1 << 1,
        TroubleRelayControl = 1 << 2,
        LowAcRelayControl = 1 << 3,
        WaterFlowRelayControl = 1 << 4,
    }
}
