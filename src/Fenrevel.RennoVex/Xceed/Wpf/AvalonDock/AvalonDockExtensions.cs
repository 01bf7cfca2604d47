/*
 * Extension methods that save, restore, build and clear an AvalonDock layout whose panes come from
 * the caller. LoadLayout deserializes the XML and, for each stored content id, asks getPaneFromId
 * for a pane. It then reattaches that pane's view, bindable title and behaviors. Add and
 * CreateLayoutAnchorable build a new anchorable with the same title binding and behaviors, and set
 * its hide, close and float flags from the layout-lock state. Add places it in the first document
 * pane, creating that pane if needed. GetContents and the private GetContent search every
 * descendant of the layout, which gives HideActivateLinkedPanes its lookup by content id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Fenrevel.RennoVex.Wpf;
using Fenrevel.Wpf.Behaviors;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace Xceed.Wpf.AvalonDock;

public static class AvalonDockExtensions
{
    public static void SaveLayout(this DockingManager source, string filePath)
    {
        var layoutSerializer = new XmlLayoutSerializer(source);
        layoutSerializer.Serialize(filePath);
    }

    /// <summary>
    /// Returns false if deserialization throws and true otherwise. The callback is detached in
    /// finally on both success and failure.
    /// </summary>
    public static bool LoadLayout(this DockingManager source, string filePath, Func<string, Pane> getPaneFromId)
    {
        var layoutSerializer = new XmlLayoutSerializer(source);
        layoutSerializer.LayoutSerializationCallback += OnLayoutSerializerOnLayoutSerializationCallback;

        try
        {
            layoutSerializer.Deserialize(filePath);
        }
        catch
        {
            return false;
        }
        finally
        {
            if (layoutSerializer != null) layoutSerializer.LayoutSerializationCallback -= OnLayoutSerializerOnLayoutSerializationCallback;
        }

        // Runs once for each stored content; setting Cancel drops that content from the restored
        // layout.
        void OnLayoutSerializerOnLayoutSerializationCallback(object? o, LayoutSerializationCallbackEventArgs e)
        {
            var pane = getPaneFromId(e.Model.ContentId);
            // An id with no matching pane is dropped.
            e.Cancel = pane is null;

            if (pane is not null)
            {
                // A pane without a view is dropped as well, so stored ids that no pane can serve
                // disappear from the layout.
                e.Cancel = pane.View is null;
                e.Content = pane.View;

                // The title binds to the Title property of the pane's title object, so changes
                // there update the pane header.
                e.Model.SetBinding(LayoutContent.TitleProperty, new Binding
                {
                    Source = pane.Title,
                    Path = new PropertyPath(nameof(pane.Title.Title))
                });

                // Each behavior is attached only when the pane asks for it. Hide cancelling needs
                // HideCancel, close-instead-of-hide needs CloseOnHide, and linked activation needs
                // an ActivatePaneId.
                e.Model.SetBehavior(pane.HideCancel != null, () => new CancelPaneHiding(pane.HideCancel));
                e.Model.SetBehavior(pane.CloseOnHide, () => new CloseOnHide());
                e.Model.SetBehavior(pane.HideActivate.ActivatePaneId != null, () => new HideActivateLinkedPanes(pane.HideActivate, source.GetContent));
            }
        }

        return true;
    }

    public static Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable Add(this DockingManager source, object content, Fenrevel.RennoVex.Wpf.IPaneTitle title, Fenrevel.RennoVex.Wpf.IPaneHideCancel command, Fenrevel.RennoVex.Wpf.IPaneHideActivate paneHideHideActivate, string contentId, bool closeOnHide)
    {
        // Reuses the first document pane group under the root panel and otherwise appends a new
        // one, then does the same for the first document pane inside it. After Clear, for example,
        // the root panel is empty, so both are created.
        var documentPaneGroup = source.Layout.RootPanel.Children.OfType<LayoutDocumentPaneGroup>().FirstOrDefault();

        if (documentPaneGroup is null)
        {
            documentPaneGroup = new LayoutDocumentPaneGroup();
            source.Layout.RootPanel.Children.Add(documentPaneGroup);    
        }

        var documentPane = documentPaneGroup.Children.OfType<LayoutDocumentPane>().FirstOrDefault();

        if (documentPane is null)
        {
            documentPane = new LayoutDocumentPane();
            documentPaneGroup.Children.Add(documentPane);
        }

        var anchorable = source.CreateLayoutAnchorable(contentId, title, command, paneHideHideActivate, closeOnHide, content);

        documentPane.Children.Add(anchorable);

        return anchorable;
    }

    public static LayoutAnchorable CreateLayoutAnchorable(this DockingManager source, string contentId, Fenrevel.RennoVex.Wpf.IPaneTitle title, Fenrevel.RennoVex.Wpf.IPaneHideCancel command, Fenrevel.RennoVex.Wpf.IPaneHideActivate paneHideHideActivate, bool closeOnHide, object content)
    {
        // Hide, close and float are all disabled while the layout is locked. The lock is read only
        // once here, so locking later does not change this anchorable.
        var anchorable = new LayoutAnchorable
        {
            ContentId = contentId,
            Content = content,
            CanHide = !DockingManagerProperties.GetIsLayoutLocked(source),
            CanClose = !DockingManagerProperties.GetIsLayoutLocked(source),
            CanFloat = !DockingManagerProperties.GetIsLayoutLocked(source)
        };

        anchorable.SetBinding(LayoutContent.TitleProperty, new Binding
        {
            Source = title,
            Path = new PropertyPath(nameof(Fenrevel.RennoVex.Wpf.IPaneTitle.Title))
        });
        
        // paneHideHideActivate must not be null, because its ActivatePaneId is read
        // unconditionally.
        anchorable.SetBehavior(command is not null, () => new CancelPaneHiding(command));
        anchorable.SetBehavior(closeOnHide, () => new CloseOnHide());
        anchorable.SetBehavior(paneHideHideActivate.ActivatePaneId is not null, () => new HideActivateLinkedPanes(paneHideHideActivate, source.GetContent));

        return anchorable;
    }

    public static void Clear(this DockingManager source)
    {
        // Replacing the root panel discards all docked content. Floating windows, the side anchor
        // areas and hidden contents are emptied separately below.
        source.Layout.RootPanel = new LayoutPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        
        // Each child list is copied with ToList before removal so that the collection is not
        // changed while it is being enumerated.
        source.Layout.FloatingWindows.ToList().ForEach(window => window.Children.ToList().ForEach(window.RemoveChild));
        // The side collections are reached with null-conditional access, so a missing side is
        // skipped rather than throwing.
        source.Layout.LeftSide?.Children?.Clear();
        source.Layout.TopSide?.Children?.Clear();
        source.Layout.RightSide?.Children?.Clear();
        source.Layout.BottomSide?.Children?.Clear();
        source.Layout.Hidden.Clear();
    }

    public static IEnumerable<LayoutContent> GetContents(this DockingManager source)
    {
        return source.Layout.Descendents().OfType<LayoutContent>();
    }

    static LayoutContent? GetContent(this DockingManager source, string contentId)
    {
        // Returns the first content with an exactly matching ContentId, or null; this is the
        // lookup handed to HideActivateLinkedPanes.
        return GetContents(source).FirstOrDefault(c => c.ContentId == contentId);
    }
}
