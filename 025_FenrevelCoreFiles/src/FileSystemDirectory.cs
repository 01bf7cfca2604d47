namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A directory on disk.
    /// </summary>
    public partial class FileSystemDirectory
    {
        public static void Create(string path) => Directory.CreateDirectory(path);
    }
}
