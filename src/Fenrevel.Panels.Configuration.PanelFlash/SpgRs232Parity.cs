/*
 * Parity code stored as a byte: 0 is none, 1 is odd and 2 is even. Default is an alias for None.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SpgRs232Parity : byte
    {
        None = 0,
        Odd,
        Even,

        Default = None,
    }
}
