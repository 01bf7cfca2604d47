namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Members have implicit values in declaration order, so reordering them changes stored or
    /// compared numbers.
    /// </summary>
    public enum ConnectionState
    {
        Initial,
        Disconnected,
        Stopped,
        Delay,
        Waiting,
        RetryingConnection,
        WaitingForOffline,
        Resolving,
        SocketRefused,
        SentLogin,
        InvalidLogin,
        Connected,
        /// <summary>
        /// Refresh states that Fenrevel.FenrevelServer PanelRoute ends a current-status refresh on.
        /// </summary>
        RefreshStart,
        RefreshEnd,
        RefreshError,
    }
}
