/*
 * Blink mode for SLC devices stored as a byte: 0 is normal, 1 is slow and 2 is off.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SlcBlinkOption : byte
    {
        Normal = 0,
        Slow,
        Off,
    }
}
