/*
 * Zone output pattern stored as a byte code from 0 (constant) through 4.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum ZoneOutputPattern : byte
    {
        Constant = 0,
        Ansi,
        MarchCode,
        DoubleTime,
        AnsiTemp4,
    }
}
