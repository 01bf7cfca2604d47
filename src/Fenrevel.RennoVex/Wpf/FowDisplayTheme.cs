/*
 * Attached bool that marks an element as shown in dark mode. It defaults to true, so any element
 * that never sets it reads as dark, and the metadata sets no inheritance flag.
 */
namespace Fenrevel.RennoVex.Wpf;

public static class FowDisplayTheme
{
    public static readonly DependencyProperty IsDarkModeDisplayProperty = 
        DependencyProperty.RegisterAttached(
            "IsDarkModeDisplay",
            typeof(bool),
            typeof(FowDisplayTheme),
            new FrameworkPropertyMetadata(true));

    public static bool GetIsDarkModeDisplay(DependencyObject o) => (bool)o.GetValue(IsDarkModeDisplayProperty);

    public static void SetIsDarkModeDisplay(DependencyObject o, bool value) => o.SetValue(IsDarkModeDisplayProperty, value);
}
