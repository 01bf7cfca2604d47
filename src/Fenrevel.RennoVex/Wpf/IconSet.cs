/*
 * Lists the icons stored in an embedded resource set and reads them again on every enumeration.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Resources;
using Fenrevel.Wpf.Extensions;
using DrawingIcon = System.Drawing.Icon;

namespace Fenrevel.RennoVex.Wpf;

public sealed class IconSet : IEnumerable<IIconSetIcon>
{
    public IEnumerator<IIconSetIcon> GetEnumerator()
    {
        var rm = new ResourceManager("Fenrevel.RennoVex.Wpf.Resources.IconSets.Default.Resources", typeof(IconSet).Assembly);
        // Uses the current UI culture, creating the set if needed and falling back to parent
        // cultures. Each key becomes the icon name and each value is cast to Bitmap, so a
        // non-bitmap entry throws.
        foreach (DictionaryEntry entry in rm.GetResourceSet(CultureInfo.CurrentUICulture, true, true))
        {
            yield return new IconSetIcon(entry.Key.ToString(), (Bitmap)entry.Value);
        }

        // Frees the manager's cached sets once every entry has been yielded.
        rm.ReleaseAllResources();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
