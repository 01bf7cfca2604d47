/*
 * Sixteen-bit per-zone voice flags in bits 0 to 2: channel 2 audio, page outputs, and ECS page
 * outputs.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum VoiceZoneFlags : ushort
    {
        AudioConnectedToChannel2 = 0x0001,
        PageOutputsActive = 0x0002,
        PageOutputsActiveEcs = 0x0004,
    }
}
