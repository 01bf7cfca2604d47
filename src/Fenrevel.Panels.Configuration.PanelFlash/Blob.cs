/*
 * Byte codes for blob types and blob identifiers.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum BlobTypes : byte
    {
        Image = 0x01
    }
    public enum BlobIds : byte
    {
        BlobImageScreenSaver = 0x00
    }
}
