/*
 * Flow control stored as a byte code from 0 to 2; Default is an alias for None (0).
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SpgRs232FlowControl : byte
    {
        None = 0,
        Hardware,
        Software,

        Default = None,
    }
}
