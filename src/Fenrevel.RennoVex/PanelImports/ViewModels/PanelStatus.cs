/*
 * Three panel status levels: normal, warning and error.
 */
namespace Fenrevel.RennoVex.PanelImports.ViewModels
{
    public enum PanelStatus
    {
        Normal,
        Warning,
        Error,
    }
}
