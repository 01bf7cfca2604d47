/*
 * Collects progress from a network panel import. It keeps the network id, the panel count, a
 * cancel flag and the names of panels whose configuration failed. It raises NetworkPanelImport
 * once for each panel configuration it receives. The loading and fetch progress callbacks are
 * ignored.
 */
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;

namespace Fenrevel.RennoVex.Panels;

public sealed class NetworkFeedback(int networkId) : INetworkFeedbackExtended
{
    public List<string> PanelsNotRetrieved { get; private set; } = [];

    private bool Cancel { get; set; }
    public int TotalPanels { get; private set; }

    public event EventHandler<NetworkPanelImportEventArgs>? NetworkPanelImport;

    private readonly int _networkId = networkId;

    /// <summary>
    /// Explicit implementation, so cancel can only be requested through the interface. Nothing
    /// resets the flag, so Canceled stays true afterwards.
    /// </summary>
    void INetworkFeedbackExtended.Cancel()
    {
        Cancel = true;
    }

    public int Network() => _networkId;

    public bool Canceled() => Cancel;

    public void PanelCounter(int count) => TotalPanels = count;

    public void InitialFetch(bool retrieved) { }

    public void Loading(NetworkedPanelAddress address) { }

    public void DBFetch(NetworkedPanelAddress address, bool retrieved) { }

    public void PanelConfig(PanelConfiguration panelConfig, int panelIndex) =>
        NetworkPanelImport?.Invoke(this, new NetworkPanelImportEventArgs(panelConfig, panelIndex));

    /// <summary>
    /// Replaces the list instead of appending to it, so only the last reported batch of names is
    /// kept.
    /// </summary>
    public void PanelConfigsInError(List<string> panelNames)
    {
        PanelsNotRetrieved = panelNames;
    }
}

public sealed class NetworkPanelImportEventArgs(PanelConfiguration panelConfig, int panelIndex) : EventArgs
{
    public PanelConfiguration PanelConfig { get; } = panelConfig;
    public int PanelIndex { get; } = panelIndex;
}
