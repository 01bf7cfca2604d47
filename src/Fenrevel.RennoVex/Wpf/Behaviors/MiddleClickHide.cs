/*
 * Hides a docked AvalonDock tool pane when its tab is middle-clicked. Attaching subscribes to the
 * element's MouseDown and detaching unsubscribes. The handler walks up the element's ancestors to
 * the enclosing tab item and runs that item's hide command.
 */
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Controls;

namespace Fenrevel.RennoVex.Wpf.Behaviors
{
    public sealed class MiddleClickHide : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseDown += OnMouseDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseDown -= OnMouseDown;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Middle)
            {
                // The anchorable tab search runs only when no document tab ancestor with a layout
                // item is found.
                var layoutItem = AssociatedObject.GetAncestors().OfType<LayoutDocumentTabItem>().FirstOrDefault()?.LayoutItem
                                 ?? AssociatedObject.GetAncestors().OfType<LayoutAnchorableTabItem>().FirstOrDefault()?.LayoutItem;

                // Only anchorable items that allow hiding and whose command can run are hidden, so
                // a middle click on a document tab does nothing.
                if(layoutItem is LayoutAnchorableItem item && item.CanHide && item.HideCommand.CanExecute(null))
                    item.HideCommand.Execute(null);
            }
        }
    }
}
