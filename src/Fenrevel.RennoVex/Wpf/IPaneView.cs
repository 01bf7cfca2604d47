/*
 * Two notifications a pane view receives: one on opening and one on reopening.
 */
namespace Fenrevel.RennoVex.Wpf
{
    public interface IPaneView
    {
        void PaneOpened();

        void PaneReopened();
    }
}
