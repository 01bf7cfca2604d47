using System.Collections.Generic;

namespace Fenrevel.Core.Files
{
    /// <summary>
    /// Lets the user pick one file, or several, of the given extensions.
    /// </summary>
    public interface IFileDialog
    {
        FileExtensions Extensions { get; }

        /// <summary>
        /// Null when nothing is picked.
        /// </summary>
        IFilePath SelectFile(string defaultFileName);

        IEnumerable<IFilePath> SelectFiles();
    }
}
