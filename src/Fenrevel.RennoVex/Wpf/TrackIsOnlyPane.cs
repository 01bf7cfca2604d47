/*
 * Behaviour on a floating anchorable window that keeps the IsOnlyPane flag on its model current.
 * It computes the flag when attached, recomputes it whenever the model reports an IsSinglePane
 * change, and stops when detached.
 */
using Microsoft.Xaml.Behaviors;

namespace Fenrevel.RennoVex.Wpf;

public sealed class TrackIsOnlyPane : Behavior<LayoutAnchorableFloatingWindowControl>
{
    protected override void OnAttached()
    {
        SetIsOnlyPane((LayoutAnchorableFloatingWindow)AssociatedObject.Model);
        ((INotifyPropertyChanged)AssociatedObject.Model).PropertyChanged += OnPanePropertyChanged;
    }

    protected override void OnDetaching()
    {
        ((INotifyPropertyChanged)AssociatedObject.Model).PropertyChanged -= OnPanePropertyChanged;
    }

    private void OnPanePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsSinglePane")
        {
            SetIsOnlyPane((LayoutAnchorableFloatingWindow)AssociatedObject.Model);
        }
    }

    /// <summary>
    /// The flag is true only for a valid single-pane window whose first visible anchorable pane has
    /// exactly one visible child; a null or invalid window keeps its previous value.
    /// </summary>
    private static void SetIsOnlyPane(LayoutAnchorableFloatingWindow? window)
    {
        if ((window != null) && window.IsValid)
        {
            bool isOnlyPane = false;
            if (window.IsSinglePane)
            {
                var pane = window.RootPanel.Descendents().OfType<ILayoutAnchorablePane>().Where(p => p.IsVisible).FirstOrDefault() as LayoutAnchorablePane;
                isOnlyPane = pane != null && pane.Children.Count(c => c.IsVisible) == 1;
            }

            window.SetIsOnlyPane(isOnlyPane);
        }
    }
}
