/*
 * Byte-sized enums for audio commands and tone patterns; members count up from zero in declaration
 * order, so inserting one shifts every later value.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum AudioCommand : byte
    {
        Pause = 0,
        PlayMessageBlock,
        StartSegment,
        EndSegment,
        EcsAutoReset
    }

    public enum AudioTone : byte
    {
        Temporal_3_1000 = 0,
        Temporal_3_520,
        Temporal_3_WHOOP,
        Temporal_4_1000,
        Temporal_4_520,
        Steady1000,
        Steady520,
        SlowWhoop,
        MedWhoop,
        FastWhoop,
        March,
        California,
        Alert,
        HiLo
    }
}
