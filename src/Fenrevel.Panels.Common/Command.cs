namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Available commands to execute
    /// </summary>  
    public enum Command
    {
        /// <summary>
        /// Refresh the panel
        /// </summary>
        Refresh = 0,

        /// <summary>
        /// Silence the panel
        /// </summary>
        Silence = 1,

        /// <summary>
        /// Reset the panel
        /// </summary>
        Reset = 2,

        /// <summary>
        /// Initiate the fire drill
        /// </summary>
        Drill = 3,
        /// <summary>
        /// Control reset (Fenrevel.FenrevelServer PanelRoute); the panel connection sends nothing for it.
        /// </summary>
        ControlReset
    }
}
