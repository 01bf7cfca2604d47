/*
 * Language code stored as a byte: codes 0 to 2 count up from the bottom, while Hebrew and Arabic
 * sit at 0xFE and 0xFF.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SystemLanguage : byte
    {
        English = 0,
        Portuguese,
        Spanish,

        Hebrew = 0xFE,
        Arabic = 0xFF,
    }
}
