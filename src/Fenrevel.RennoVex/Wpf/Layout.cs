/*
 * Builds, saves and restores the panes of a bound DockingManager. Bind must be called before any
 * other member, because each of them uses the bound manager. Panes are identified by PaneId
 * strings stored as content ids. Restoring from a file parses each id and asks the PaneTypeCatalog
 * to recreate the pane. A LayoutDefinition is rebuilt from its factories as left groups, then
 * documents, then right groups. Add reuses an existing pane with the same id rather than opening a
 * second one.
 */
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Fenrevel.Core;

namespace Fenrevel.RennoVex.Wpf;

public sealed class Layout : ILayoutController
{
    public Layout(PaneTypeCatalog paneTypeCatalog) => PaneTypeCatalog = paneTypeCatalog;

    private DockingManager DockingManager { get; set; }
    
    private PaneTypeCatalog PaneTypeCatalog { get; }

    public void Bind(DockingManager dockingManager)
    {
        DockingManager = dockingManager;
    }

    public void Save(string filePath)
    {
        DockingManager.SaveLayout(filePath);
    }
    
    /// <summary>
    /// Clears first, so the manager has already been emptied when this returns false; any exception
    /// is caught and reported as false.
    /// </summary>
    public bool Load(string filePath)
    {
        try
        {
            DockingManager.Clear();
            DockingManager.LoadLayout(
                filePath,
                idText =>
                {
                    // Parses the string produced by pane.Id.ToString(); if the type is not
                    // registered in the catalog, the callback returns null.
                    var id = PaneId.FromString(idText);

                    return PaneTypeCatalog.Resolve(id.PaneTypeId)?.CreatePane(id.Arguments.ToArray());
                });
        }
        catch
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Left groups are appended to the root panel before right groups; document panes are added
    /// between them through the manager's Add.
    /// </summary>
    public void Load(LayoutDefinition layout)
    {
        DockingManager.Clear();

        // Left.
        foreach (var group in layout.LeftAnchoredPanes)
        {
            CreateAnchoredPaneGroup(group, layout.LeftAnchoredWidth);
        }
        
        // Middle.
        foreach (var factory in layout.DocumentPanes)
        {
            Pane pane = factory.Create();

            DockingManager.Add(
                pane.View,
                pane.Title,
                pane.HideCancel,
                pane.HideActivate,
                pane.Id.ToString(),
                pane.CloseOnHide);
        }
        
        // Right.
        foreach (var group in layout.RightAnchoredPanes)
        {
            CreateAnchoredPaneGroup(group, layout.RightAnchoredWidth);
        }
    }
    
    public void Add(Pane pane)
    {
        string paneId = pane.Id.ToString();

        // Content ids are compared ignoring case, unlike the case-sensitive catalog lookup. Only a
        // LayoutAnchorable match is reused; any other match falls through to adding a new pane.
        if (DockingManager.GetContents().FirstOrDefault(c => c.ContentId.Equals(paneId, StringComparison.OrdinalIgnoreCase)) is LayoutAnchorable existingPane)
        {
            // PaneReopened fires only when the pane was hidden, so showing a pane that is already
            // visible raises no notification.
            if ((existingPane.Content is IPaneView view) && existingPane.IsHidden)
            {
                view.PaneReopened();
            }

            existingPane.Show();
        }
        else
        {
            existingPane = DockingManager.Add(pane.View, pane.Title, pane.HideCancel, pane.HideActivate, pane.Id.ToString(), pane.CloseOnHide);
            
            if (existingPane.Content is IPaneView view)
            {
                view.PaneOpened();
            }
        }

        // In both branches the pane ends up as the active content.
        DockingManager.ActiveContent = existingPane;
    }
    
    /// <summary>
    /// Hidden anchorables are skipped, and the type id must match exactly, including case.
    /// </summary>
    public HashSet<PaneId> GetPaneIdsByPaneTypeId(string paneTypeId)
    {
        var list = new HashSet<PaneId>();

        DockingManager.Layout.Descendents()
                      .OfType<LayoutAnchorable>()
                      .Where(c => !c.IsHidden)
                      .ForEach(c =>
                      {
                          var paneId = PaneId.FromString(c.ContentId);
                          if (paneId.PaneTypeId == paneTypeId)
                          {
                              list.Add(paneId);
                          }
                      });

        return list;
    }
    
    /// <summary>
    /// Each tab group becomes one LayoutAnchorablePane stacked in a new vertical group of the given
    /// width. These anchorables get only the pane type id as content id, not the full id with
    /// arguments that document panes get.
    /// </summary>
    private void CreateAnchoredPaneGroup(PaneFactoryAnchorableGroup factoryAnchoredPaneGroup, GridLength dockWidth)
    {
        var group = new LayoutAnchorablePaneGroup {DockWidth = dockWidth, Orientation = Orientation.Vertical};

        DockingManager.Layout.RootPanel.Children.Add(group);

        foreach (PaneFactoryTabGroup factoryTabs in factoryAnchoredPaneGroup)
        {
            var tabs = new LayoutAnchorablePane();
            group.Children.Add(tabs);

            foreach (PaneFactory factory in factoryTabs)
            {
                Pane pane = factory.Create();

                tabs.Children.Add(DockingManager.CreateLayoutAnchorable(
                                      pane.Id?.PaneTypeId,
                                      pane.Title,
                                      pane.HideCancel,
                                      pane.HideActivate,
                                      pane.CloseOnHide,
                                      pane.View));
            }
        }
    }
}
