#region Using

using System.Windows;
using Fenrevel.Wpf;
using Fenrevel.Wpf.Displays;

#endregion

namespace Fenrevel.RennoVex.Wpf;

/// <summary>
///     The <see cref="T:Fenrevel.RennoVex.Wpf.AppViewLayout" /> class provides extended information about an UI layout
///     based on the display's size.
/// </summary>
public static class AppViewLayout
{
    /// <summary>
    /// Read-only attached property; its default is the main display's orientation at the time the
    /// type is first used, and it does not update afterwards.
    /// </summary>
    private static readonly DependencyPropertyKey MainDisplayOrientationPropertyKey =
        DependencyProperty.RegisterAttachedReadOnly(
            "MainDisplayOrientation",
            typeof(DisplayOrientation),
            typeof(AppViewLayout),
            new PropertyMetadata(Main.Orientation)
        );

    public static readonly DependencyProperty MainDisplayOrientationProperty = MainDisplayOrientationPropertyKey
        .DependencyProperty;

    /// <summary>
    ///     Gets the main display orientation from a UI element.
    /// </summary>
    /// <param name="obj">The UI element.</param>
    /// <returns>The element's main display orientation.</returns>
    public static DisplayOrientation GetMainDisplayOrientation(DependencyObject obj) =>
        (DisplayOrientation)obj.GetValue(MainDisplayOrientationProperty);
}
