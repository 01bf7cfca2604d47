/*
 * Auto-scrolls an element during drag-and-drop when the pointer nears its top or bottom edge. On
 * each PreviewDragOver, the pointer's Y position is compared with a band Tolerance pixels high at
 * either edge. The first descendant ScrollViewer then moves by VerticalScrollOffset.
 */
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Fenrevel.RennoVex.Wpf.Behaviors
{
    public sealed class ScrollOnDrag : Behavior<FrameworkElement>
    {
        public int VerticalScrollOffset { get; set; } = 24;

        public double Tolerance { get; set; } = 40.0;

        protected override void OnAttached()
        {
            AssociatedObject.PreviewDragOver += OnPreviewDragOver;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewDragOver -= OnPreviewDragOver;
        }

        private void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            double pointY = e.GetPosition(AssociatedObject).Y;

            int verticalOffset = 0;

            // With the defaults and a height of 300, Y 20 scrolls up by 24 and Y 270 (above 260)
            // scrolls down by 24. Y from 40 to 260 does nothing.
            if(pointY < Tolerance)
                verticalOffset = -VerticalScrollOffset;

            else if(pointY > AssociatedObject.ActualHeight - Tolerance)
                verticalOffset = VerticalScrollOffset;

            if(verticalOffset != 0)
            {
                // If there is no descendant ScrollViewer, nothing scrolls.
                var scrollViewer = AssociatedObject.GetDescendents().OfType<ScrollViewer>().FirstOrDefault();
                scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset + verticalOffset);
            }
        }
    }
}
