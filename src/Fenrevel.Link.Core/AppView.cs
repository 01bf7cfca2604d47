/*
 * Holds the docking layout and the catalog of pane types it can build. LoadDefault builds the
 * layout from DefaultLayout's pane types, and Bind attaches it to a DockingManager.
 */
using Fenrevel.RennoVex.Wpf;
using Xceed.Wpf.AvalonDock;

namespace Fenrevel.Link.Core
{
    public sealed class AppView
    {
        private readonly Layout _layout;
        private readonly PaneTypeCatalog _paneTypes = new PaneTypeCatalog();

        public AppView()
        {
            _layout = new Layout(_paneTypes);
        }

        public DefaultLayout DefaultLayout { get; } = new DefaultLayout();

        public void RegisterPaneType(IPaneType paneType)
        {
            _paneTypes.Register(paneType);
        }

        /// <summary>
        /// DefaultLayout's Left and Right are read at this call, so set them before loading.
        /// </summary>
        public void LoadDefault()
        {
            _layout.Load(DefaultLayout.ToLayoutDefinition());
        }

        public void Bind(DockingManager dockingManager)
        {
            _layout.Bind(dockingManager);
        }
    }
}
