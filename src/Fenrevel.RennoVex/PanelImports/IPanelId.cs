/*
 * Exposes a panel's serial number and IP address as read-only strings.
 */
namespace Fenrevel.RennoVex.PanelImports
{
    public interface IPanelId
    {
        string SerialNumber { get; }

        string IPAddress { get; }
    }
}
