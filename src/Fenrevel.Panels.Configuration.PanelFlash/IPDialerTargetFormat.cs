/*
 * Report format stored as a byte, with two values: 0 and 1.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum IPDialerTargetFormat : byte
    {
        SiaDcs = 0,
        Cid18,
    }
}
