namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A file system of known directories.
    /// </summary>
    public interface IFileSystem
    {
    }
}
