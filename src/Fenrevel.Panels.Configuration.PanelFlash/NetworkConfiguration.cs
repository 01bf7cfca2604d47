/*
 * Byte selecting Normal (0) or Extended (1) network configuration.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum NetworkConfiguration : byte
    {
        Normal = 0,
        Extended = 1,
    }
}
