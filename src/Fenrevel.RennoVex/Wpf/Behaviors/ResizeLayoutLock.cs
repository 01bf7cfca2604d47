/*
 * Disables a dock splitter while its docking manager's layout is locked. Each time the mouse
 * enters the splitter, the owning DockingManager is looked up and IsEnabled is set again.
 */
using Microsoft.Xaml.Behaviors;
using System;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;

namespace Fenrevel.RennoVex.Wpf.Behaviors
{
    public sealed class ResizeLayoutLock : Behavior<LayoutGridResizerControl>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseEnter += OnMouseEnter;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseEnter -= OnMouseEnter;
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            var manager = AssociatedObject.FindLogicalAncestor<DockingManager>();
            // A splitter with no DockingManager ancestor is disabled as well.
            AssociatedObject.IsEnabled = manager != null && !manager.GetIsLayoutLocked();
        }
    }
}
