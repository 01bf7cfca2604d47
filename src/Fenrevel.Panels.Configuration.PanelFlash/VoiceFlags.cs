/*
 * Sixteen-bit voice system options in bits 0 to 7, so every named option fits in the low byte. For
 * example, 0x0011 sets VoiceSystemIsDualChannel and EcsIsHigherPriorityThanFire.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum VoiceFlags : ushort
    {
        VoiceSystemIsDualChannel = 0x0001,
        NetworkPagingOverrideAlarm = 0x0002,
        ResetAudioPatternAfterPage = 0x0004,
        ResetAudioPatternOnNewEvent = 0x0008,
        EcsIsHigherPriorityThanFire = 0x0010,
        EnableAutoAllCall = 0x0020,
        EnableOverrideChirp = 0x0040,
        EnableLatchingEcsPage = 0x0080,
    }
}
