/*
 * Repeat interval codes stored as a byte, with 0 meaning disabled.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum Frequency : byte
    {
        Disabled = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Yearly = 4,
    }
}
