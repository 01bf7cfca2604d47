namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A file system of known directories.
    /// </summary>
    public abstract class FileSystem : IFileSystem
    {
        public static string UserDocumentsDirectory => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
}
