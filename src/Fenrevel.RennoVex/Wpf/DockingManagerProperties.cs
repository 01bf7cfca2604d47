/*
 * Attached properties that drive a DockingManager's docking behaviour from XAML. IsLayoutLocked
 * sets whether contents can be closed, floated or, for anchorables, hidden. It reapplies that
 * after layout changes, so later content follows the current lock. IsOnlyPane is a plain flag that
 * the TrackIsOnlyPane behaviour writes. TrackIsOnlyPane and ResizeLayoutLock each pass their new
 * value and a behaviour factory to AttachedBehavior.SetBehavior when they change.
 */
using Fenrevel.Wpf.Behaviors;
using Fenrevel.RennoVex.Wpf.Behaviors;

namespace Fenrevel.RennoVex.Wpf;

public static class DockingManagerProperties
{
    /**********************************************
     * Attached property: IsLayoutLocked
     *********************************************/

    public static readonly DependencyProperty IsLayoutLockedProperty =
        DependencyProperty.RegisterAttached(
            "IsLayoutLocked",
            typeof(bool),
            typeof(DockingManagerProperties),
            new PropertyMetadata(false, OnIsLayoutLocked));

    public static void SetIsLayoutLocked(this DockingManager element, bool value) => element.SetValue(IsLayoutLockedProperty, value);

    public static bool GetIsLayoutLocked(this DockingManager element) => (bool)element.GetValue(IsLayoutLockedProperty);

    /// <summary>
    /// Applies the value to the current contents and subscribes to LayoutChanged so contents added
    /// later get the same flags; the handler reads the property when it runs, not a value captured
    /// here.
    /// </summary>
    private static void OnIsLayoutLocked(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var dockingManager = (DockingManager)d;

		SetIsLayoutLockedOnChildren(dockingManager);
		
		dockingManager.LayoutChanged += (_, _) => SetIsLayoutLockedOnChildren(dockingManager);
    }

    /// <summary>
    /// When locked, CanClose and CanFloat become false on every content and anchorables also lose
    /// CanHide; unlocking sets them back to true. Other content kinds keep their CanHide untouched.
    /// </summary>
    private static void SetIsLayoutLockedOnChildren(DockingManager dockingManager)
    {
        bool isLocked = dockingManager.GetIsLayoutLocked();
		
        dockingManager.GetContents()
                      .ForEach(c =>
                      {
                          c.CanClose = !isLocked;
                          c.CanFloat = !isLocked;

                          if (c is LayoutAnchorable a)
                          {
                              a.CanHide = !isLocked;
                          }
                      });
    }
    
    /**********************************************
     * Attached property: IsOnlyPane
     *********************************************/

    public static readonly DependencyProperty IsOnlyPaneProperty =
        DependencyProperty.RegisterAttached(
            "IsOnlyPane",
            typeof(bool),
            typeof(DockingManagerProperties),
            new PropertyMetadata(false));

    /// <summary>
    /// Defaults to false; TrackIsOnlyPane writes it onto floating window models.
    /// </summary>
    public static void SetIsOnlyPane(this DependencyObject element, bool value) => element.SetValue(IsOnlyPaneProperty, value);
    
    public static bool GetIsOnlyPane(this DependencyObject element) => (bool)element.GetValue(IsOnlyPaneProperty);
    
    
    /**********************************************
     * Attached property: TrackIsOnlyPane
     *********************************************/
    
    public static readonly DependencyProperty TrackIsOnlyPaneProperty =
        DependencyProperty.RegisterAttached(
            "TrackIsOnlyPane",
            typeof(bool),
            typeof(DockingManagerProperties),
            new PropertyMetadata(false, OnTrackIsOnlyPaneChanged));

    public static void SetTrackIsOnlyPane(DependencyObject d, bool value) => d.SetValue(TrackIsOnlyPaneProperty, value);
    
    public static bool GetTrackIsOnlyPane(DependencyObject d) => (bool)d.GetValue(TrackIsOnlyPaneProperty);

    /// <summary>
    /// Passes the new bool and a factory that builds a fresh TrackIsOnlyPane on each call.
    /// </summary>
    private static void OnTrackIsOnlyPaneChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        AttachedBehavior.SetBehavior(d, (bool)e.NewValue, () => new TrackIsOnlyPane());

	/**********************************************
     * Attached property: ResizeLayoutLock
     *********************************************/
    
    public static readonly DependencyProperty ResizeLayoutLockProperty =
        DependencyProperty.RegisterAttached(
            "ResizeLayoutLock",
            typeof(bool),
            typeof(DockingManagerProperties),
            new PropertyMetadata(false, OnResizeLayoutLockChanged));

    public static void SetResizeLayoutLock(DependencyObject d, bool value) => d.SetValue(ResizeLayoutLockProperty, value);
    
    public static bool GetResizeLayoutLock(DependencyObject d) => (bool)d.GetValue(ResizeLayoutLockProperty);

    /// <summary>
    /// Same pattern as TrackIsOnlyPane, with a ResizeLayoutLock factory.
    /// </summary>
    private static void OnResizeLayoutLockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        AttachedBehavior.SetBehavior(d, (bool)e.NewValue, () => new ResizeLayoutLock());
}
