/*
 * Lists the fixed byte size of each flash structure as a static readonly int. The current
 * PointData takes 30 bytes while the Gen1 form takes 27, a 3-byte difference between the two point
 * layouts.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public static class StructureSizes
    {
        public static readonly int FlashHeader = 6;
        public static readonly int PDeviceFlashHeader = 31;
        public static readonly int PointData = 30;
        public static readonly int Gen1PointData = 27;
        public static readonly int PseudoPointData = 30;
        public static readonly int ZoneData = 43;
        public static readonly int SmokeControlZoneOptions = 33;
        public static readonly int SmokeControl = 57;
        public static readonly int PanelReference = 34;
        public static readonly int VoiceZoneData = 46;
        public static readonly int UserProfile = 38;
        public static readonly int BuildingMap = 32;
    }
}
