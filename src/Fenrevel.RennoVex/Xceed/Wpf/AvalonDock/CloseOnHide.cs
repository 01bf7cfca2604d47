/*
 * Behavior that turns hiding an anchorable into closing it: it cancels the Hiding event and calls
 * Close instead.
 */
using Microsoft.Xaml.Behaviors;

namespace Xceed.Wpf.AvalonDock;

sealed class CloseOnHide : Behavior<Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable>
{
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
        e.Cancel = true;
        AssociatedObject.Close();
    }
}
