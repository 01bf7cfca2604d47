/*
 * Loads panel configurations through DBFetcher, from a file or over the network. The exit handler
 * passed to the network calls does nothing.
 */
using Fenrevel.Core.App;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;

namespace Fenrevel.RennoVex.Panels;

public sealed class PanelConfigurationRetriever : IPanelConfigurationRetriever
{
    public Task<BuildingContainer> FromFileAsync(string filePath)
        => GetAsync(fetcher => fetcher.GetDBFromFileSystem(filePath));

    public Task<PanelConfiguration> FromNetworkAsync(string userCode, string ip)
        => DBFetcher.GetSingleDBFromNetworkAsync(ApplicationExit.DoNothing, userCode, ip);

    public Task<BuildingContainer> FromNetworkAsync(INetworkFeedback feedback, string userCode, string ip)
        => new DBFetcher().GetDBFromNetwork(ApplicationExit.DoNothing, feedback, userCode, ip);

    /// <summary>
    /// Runs the file read on a thread-pool thread. The fetcher is disposed when fetch returns or
    /// throws.
    /// </summary>
    private static Task<BuildingContainer> GetAsync(Func<DBFetcher, BuildingContainer> fetch)
        => Task.Run(() =>
        {
            using var fetcher = new DBFetcher();
            return fetch(fetcher);
        });
}
