namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Available ApplicationCommand ids
    /// </summary>
    public enum AppCommandId
    {
        /// <summary>
        /// Ids of the application commands.
        /// </summary>
        ViewLicense,
        Register,
        CheckForUpdate
    }
}
