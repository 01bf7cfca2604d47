/*
 * Sets up the application's look and locale at startup. It applies the Fenrevel theme, then swaps
 * an optional Roboto font into the theme dictionaries. Last, it sets en-US both on the thread and
 * as the default WPF language.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Fenrevel.Core.Files;
using Fenrevel.RennoVex.Files;
using Fenrevel.Wpf.Themes;

namespace System.Windows;

public static class ApplicationExtensions
{
    public static void ApplyTheme(this Application source)
    {
        source.ApplyFenrevelTheme();
        source.InstallFonts();
        source.EnforceEnglishCulture();
    }

    public static void EnforceEnglishCulture(this Application source)
    {
        var culture = CultureExtensions.EnforceEnglishCulture();

        // Overriding LanguageProperty metadata makes every FrameworkElement default to en-US for
        // bindings and formatting; WPF accepts this override only once per type, so a second call
        // throws.
        FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(culture.IetfLanguageTag)));
    }

    static void InstallFonts(this Application source)
    {
        const string defaultFontFileName = "DefaultFontFamily";
        var fontsDirectory = $"{RennoVexProgramsDirectory.ResourcesDirectory}\\Fonts";
        
        // Without a Fonts folder under the resources directory, the theme's fonts are left
        // unchanged.
        if (FileSystemDirectory.DirectoryExists(fontsDirectory))
        {
            // The trailing backslash makes the Uri denote a folder; the first family whose source
            // contains Roboto is used.
            var defaultFontFamily = Fonts.GetFontFamilies(new Uri(fontsDirectory + "\\")).FirstOrDefault(f => f.Source.Contains("Roboto"));

            // Only second-level merged dictionaries that already define the DefaultFontFamily key
            // get the new family. Top-level dictionaries and dictionaries without that key are
            // skipped.
            if (defaultFontFamily is not null)
                source.Resources.MergedDictionaries.SelectMany(x => x.MergedDictionaries).Where(d => d.Keys.Cast<object>().Any(key => key is string s && s == defaultFontFileName)).ForEach(d => d[defaultFontFileName] = defaultFontFamily);
        }
    }
}
