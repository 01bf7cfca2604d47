/*
 * Takes panes, binds to a DockingManager, and saves and loads the layout by file path.
 */
using Xceed.Wpf.AvalonDock;

namespace Fenrevel.RennoVex.Wpf
{
    public interface ILayoutController
    {
        void Add(Pane pane);

        void Save(string filePath);

        bool Load(string filePath);

        void Bind(DockingManager dockingManager);
    }
}
