/*
 * Looks up a panel's IP address by DNS on a thread-pool thread and returns the first address
 * found, or an empty string if anything fails.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Fenrevel.Core.Extensions;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public static class PanelConfigurationExtensions
{
    public static Task<string> GetIPAddressFromNetworkAsync(int networkNumber, int panelIndex) => Task.Run(() =>
    {
        try
        {
            // For example, network 7 and panel 12 query the host name PENETWORK007012.
            return Dns.GetHostEntry($"PENETWORK{networkNumber:D3}{panelIndex:D3}").AddressList.FirstOrDefault()?.ToString()!;
        }
        catch
        {
            return string.Empty;
        }
    });
}
