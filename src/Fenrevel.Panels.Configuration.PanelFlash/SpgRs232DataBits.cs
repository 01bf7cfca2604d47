/*
 * Byte holding the data bit count itself, 7 or 8; Default is an alias for 8.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SpgRs232DataBits : byte
    {
        SevenBits = 7,
        EightBits = 8,

        Default = EightBits,
    }
}
