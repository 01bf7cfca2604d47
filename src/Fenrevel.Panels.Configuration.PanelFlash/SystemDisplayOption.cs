/*
 * Byte selecting one of four display modes, coded 0 to 3.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SystemDisplayOption : byte
    {
        DisplayEventCounters = 0,
        DisplayInitialEvent,
        DisplayNewestEvent,
        DisplayUsCanadaMode,
    }
}
