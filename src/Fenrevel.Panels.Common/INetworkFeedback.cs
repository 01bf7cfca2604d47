using Fenrevel.Panels.Configuration;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// A source of information about active panel network discovery.
    /// </summary>
    public interface INetworkFeedback
    {
        /// <summary>
        /// The network designated for this interface.
        /// </summary>
        /// <returns></returns>
        int Network();

        /// <summary>
        /// Called when the initial fetch of DB data completes or fails for the complete panel network.
        /// </summary>
        /// <param name="retrieved"></param>
        void InitialFetch(bool retrieved);

        /// <summary>
        /// Called to update the status to the client of how many panels witin the network have been fetched.
        /// </summary>
        /// <param name="count"></param>
        void PanelCounter(int count);

        /// <summary>
        /// True if the process has been halted by the user.
        /// </summary>
        /// <returns></returns>
        bool Canceled();

        /// <summary>
        /// Called when the address is newly discovered.
        /// </summary>
        /// <param name="address"></param>
        void Loading(NetworkedPanelAddress address);

        /// <summary>
        /// Called when the initial fetch for a single panel completes or fails.
        /// </summary>
        void DBFetch(NetworkedPanelAddress address, bool retrieved);

        /// <summary>
        /// Called when a valid config is retrieved from a single panel.
        /// </summary>
        /// <param name="panelConfig"></param>
        /// <param name="panelIndex"></param>
        void PanelConfig(PanelConfiguration panelConfig, int panelIndex);

        /// <summary>
        /// Called when no response was received from the panel (or was null) or the network was invalid (was null, had no panels, etc)
        /// </summary>
        /// <param name="panelNames"></param>
        void PanelConfigsInError(List<string> panelNames);
    }
}
