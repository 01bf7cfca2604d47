/*
 * Behavior that lets a pane's hide-cancel command veto hiding. On each Hiding event the command's
 * Execute result becomes the Cancel flag.
 */
using Microsoft.Xaml.Behaviors;
using Fenrevel.RennoVex.Wpf;

namespace Xceed.Wpf.AvalonDock;

sealed class CancelPaneHiding : Behavior<Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable>
{
    readonly IPaneHideCancel _hideCancel;

    public CancelPaneHiding(IPaneHideCancel hideCancel)
    {
        _hideCancel = hideCancel;
    }
    
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.Hiding += OnHiding;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Hiding -= OnHiding;

        base.OnDetaching();
    }

    void OnHiding(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // If hideCancel or its Command is null, the result is false and the pane hides normally.
        e.Cancel = _hideCancel?.Command?.Execute(null) ?? false;
    }
}
