/*
 * Byte holding the stop bit count, 1 or 2; Defualt is an alias for One.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SpgRs232StopBits : byte
    {
        One = 1,
        Two,

        Defualt = One,
    }
}
