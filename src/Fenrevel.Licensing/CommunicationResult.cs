namespace Fenrevel.Licensing
{
    /// <summary>
    /// Outcome of a call to the license or update server.
    /// </summary>
    public enum CommunicationResult
    {
        /// <summary>The server could not be reached.</summary>
        Uninitialized,

        /// <summary>The server accepted the request.</summary>
        Success,

        /// <summary>The server refused the request.</summary>
        Failure,
    }
}
