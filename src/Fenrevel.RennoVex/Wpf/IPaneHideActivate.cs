/*
 * Names a pane to hide and a pane to activate, plus an open command.
 */
using System.Windows.Input;

namespace Fenrevel.RennoVex.Wpf
{
    public interface IPaneHideActivate
    {
        PaneId HidePaneId { get; }

        PaneId ActivatePaneId { get; }

        ICommand OpenCommand { get; }
    }
}
