/*
 * Encryption setting stored as a byte: 0 means disabled, and 1 to 3 select Enabled128, Enabled192
 * and Enabled256.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum IPDialerTargetEncryption : byte
    {
        Disabled = 0,
        Enabled128 = 1,
        Enabled192 = 2,
        Enabled256 = 3,
    }
}
