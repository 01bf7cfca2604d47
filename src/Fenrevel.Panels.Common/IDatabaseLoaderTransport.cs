namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Owns transport resources; dispose it when the transfer ends.
    /// </summary>
    internal interface IDatabaseLoaderTransport : IDisposable
    {
        /// <summary>
        /// Will return data from a previously constructed Get request
        /// </summary>
        /// <returns></returns>
        Task<byte[]> Get();

        /// <summary>
        /// Will return data from a previously constructed Put request
        /// </summary>
        /// <param name="data"></param>
        /// <param name="onProgress"></param>
        Task<bool> Put(byte[] data, Fenrevel.Panels.Common.Tftp.TftpClient.UpdateProgress onProgress);
    }
}
