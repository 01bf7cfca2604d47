namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Explicit values 0 to 3; PersistentActivate stays active rather than restoring after the PAD
    /// time.
    /// </summary>
    public enum PointCommand
    {
        /// <summary>
        /// Disable point
        /// </summary>
        Disable = 0,
        /// <summary>
        /// Activate point
        /// </summary>
        Activate = 1,
        /// <summary>
        /// Acknowledge alert or supervisory point
        /// </summary>
        Ack = 2,
        /// <summary>
        /// Activate point, but it doesn't restore after PAD time
        /// </summary>
        PersistentActivate = 3,
        /// <summary>
        /// Bypass, unbypass and hoistway out-of-service (Fenrevel.FenrevelServer PanelRoute); the panel connection
        /// sends nothing for them.
        /// </summary>
        Bypass,
        Unbypass,
        HwtOutOfService
    }
}
