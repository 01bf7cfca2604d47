/*
 * Loads panel configuration from a file, or over the network by user code and IP address; one
 * network overload also takes an INetworkFeedback.
 */
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;

namespace Fenrevel.RennoVex.Panels
{
    public interface IPanelConfigurationRetriever
    {
        Task<BuildingContainer> FromFileAsync(string filePath);

        Task<PanelConfiguration> FromNetworkAsync(string userCode, string ip);

        Task<BuildingContainer> FromNetworkAsync(INetworkFeedback feedback, string userCode, string ip);
    }
}
