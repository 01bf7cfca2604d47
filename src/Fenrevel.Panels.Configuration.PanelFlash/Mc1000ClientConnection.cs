/*
 * Byte selecting one of two client connections, numbered 0 and 1.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum Mc1000ClientConnection : byte
    {
        Client1 = 0,
        Client2,
    }
}
