namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// Network activity seen by the routes of this process.
    /// </summary>
    public sealed class RouterNetEvents
    {
        public static RouterNetEvents Instance { get; } = new();

        /// <summary>
        /// When a message last came in over any route (UTC).
        /// </summary>
        public DateTime LastTrafficIncoming { get; private set; }

        public void MarkTrafficIncoming() => LastTrafficIncoming = DateTime.UtcNow;
    }
}
