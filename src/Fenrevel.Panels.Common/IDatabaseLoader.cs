namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// An interface that obfuscates the database loader so it can be easily swapped for a mock for testing.
    /// </summary>
    internal interface IDatabaseLoader
    {
        /// <summary>
        /// Called when TFTP data is received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="block">Block number of this data</param>
        /// <param name="data">Raw data received</param>
        /// <param name="needsAck">True if the panel expects an ACK, otherwise false.</param>
        void OnTftpData(ClientConnection connection, uint block, byte[] data, bool needsAck);

        /// <summary>
        /// Called when the panel acknowledges data received
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="block">Block number of the acknowleded data</param>
        void OnTftpDataAck(ClientConnection connection, uint block);

        /// <summary>
        /// Called when the panel initiates an upload
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="data">Header information of the upload</param>
        void OnTftpHeader(ClientConnection connection, byte[] data);

        /// <summary>
        /// Called when the transfer is done
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        void OnTftpDone(ClientConnection connection);

        /// <summary>
        /// Called when the transfer is aborted
        /// </summary>
        /// <param name="connection">The <see cref="ClientConnection"/> on which this event occurred.</param>
        /// <param name="reason">Reason why the transfer was aborted</param>
        void OnTftpAbort(ClientConnection connection, string reason);
    }
}
