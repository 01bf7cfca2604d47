/*
 * Behavior that reacts to each change in its anchorable's active state by bringing up one linked
 * pane and closing another. The linked pane is looked up by ActivatePaneId through the supplied
 * lookup. If it is missing, OpenCommand runs to create it. Otherwise it is shown and given the
 * same active state as this anchorable. The pane named by HidePaneId is then closed. Any exception
 * is swallowed.
 */
using System;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock;

sealed class HideActivateLinkedPanes : Microsoft.Xaml.Behaviors.Behavior<Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable>
{
    readonly Fenrevel.RennoVex.Wpf.IPaneHideActivate _hideActivatePanes;
    readonly Func<string, LayoutContent?> _getContent;

    public HideActivateLinkedPanes(Fenrevel.RennoVex.Wpf.IPaneHideActivate hideActivatePanes, Func<string, LayoutContent?> getContent)
    {
        _hideActivatePanes = hideActivatePanes;
        _getContent = getContent;
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.IsActiveChanged += OnIsActiveChanged;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.IsActiveChanged -= OnIsActiveChanged;

        base.OnDetaching();
    }

    void OnIsActiveChanged(object? sender, EventArgs e)
    {
        // The handler is detached while it works so that Show, IsActive and Close cannot re-enter
        // it through more IsActiveChanged events. It is reattached after the try block.
        AssociatedObject.IsActiveChanged -= OnIsActiveChanged;

        try
        {
            // The ToString form of ActivatePaneId is used as the content id for the lookup.
            var content = _getContent?.Invoke(_hideActivatePanes.ActivatePaneId!.ToString()!);

            if (content is null)
                _hideActivatePanes.OpenCommand?.Execute(null);

            if (content is not null)
            {
                (content as Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable)?.Show();
                content.IsActive = AssociatedObject.IsActive;
            }

            (_getContent?.Invoke(_hideActivatePanes.HidePaneId!.ToString()!) as Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable)?.Close();
        }
        catch
        {
            //ignore
        }

        AssociatedObject.IsActiveChanged += OnIsActiveChanged;
    }
}
