/*
 * Holds one icon bitmap and saves it to a free path, or to any path when overwrite is set, after
 * deleting the old file; for example, Main_Logo defaults to main-logo.png.
 */
using System.Drawing;
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Wpf;

internal sealed class IconSetIcon : IIconSetIcon
{
    private readonly Bitmap _bitmap;

    public IconSetIcon(string resourceName, Bitmap bitmap)
    {
        _bitmap = bitmap;
        DefaultFileName = resourceName.Replace("_", "-").ToLowerInvariant() + ".png";
    }

    public string DefaultFileName { get; }

    public bool Save(IFilePath filePath, bool overwrite)
    {
        if (!filePath.Exists | overwrite)
        {
            filePath.AsFile().Delete();
            _bitmap.Save(filePath.FullPath);
            return true;
        }

        return false;
    }
}
