/*
 * Immutable pair of a panel's serial number and IP address, both fixed at construction.
 */
namespace Fenrevel.RennoVex.PanelImports;

public class PanelId : IPanelId
{
    public PanelId(string serialNumber, string ipAddress)
    {
        SerialNumber = serialNumber;
        IPAddress = ipAddress;
    }
    public string SerialNumber { get; }
    public string IPAddress { get; }
}
