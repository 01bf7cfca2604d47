using System.Windows;

namespace Fenrevel.Wpf.Themes
{
    public static class ThemeExtensions
    {
        /// <summary>
        /// The Fenrevel theme's resource dictionaries are not in the tree, so the application keeps
        /// WPF's own theme.
        /// </summary>
        public static void ApplyFenrevelTheme(this Application source)
        {
        }
    }
}
