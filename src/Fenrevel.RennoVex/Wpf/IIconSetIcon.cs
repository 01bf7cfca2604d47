/*
 * An icon with a default file name that can save itself to a path.
 */
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Wpf
{
    public interface IIconSetIcon
    {
        string DefaultFileName { get; }

        bool Save(IFilePath filePath, bool overwrite);
    }
}
