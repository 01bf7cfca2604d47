namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A directory on disk.
    /// </summary>
    public partial class FileSystemDirectory : IFileSystemDirectory
    {
        public FileSystemDirectory(string directory)
        {
            FullPath = directory;
        }

        public string FullPath { get; }

        public string GetPath(string name) => FileSystemPath.Create(FullPath, name);

        public void Create() => Directory.CreateDirectory(FullPath);

        public void Delete()
        {
            if (Directory.Exists(FullPath))
                Directory.Delete(FullPath, true);
        }

        /// <summary>
        /// Deletes everything inside the directory and keeps the directory itself.
        /// </summary>
        public void Clear()
        {
            if (!Directory.Exists(FullPath))
                return;

            foreach (var file in Directory.GetFiles(FullPath))
                File.Delete(file);
            foreach (var directory in Directory.GetDirectories(FullPath))
                Directory.Delete(directory, true);
        }

        /// <summary>
        /// Copies every file and sub-directory of this directory into <paramref name="destination"/>, replacing files of the same name.
        /// </summary>
        public void CopyContents(string destination)
        {
            Directory.CreateDirectory(destination);

            foreach (var directory in Directory.GetDirectories(FullPath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(destination, Path.GetRelativePath(FullPath, directory)));
            foreach (var file in Directory.GetFiles(FullPath, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(destination, Path.GetRelativePath(FullPath, file)), true);
        }

        /// <summary>
        /// Gets the files directly inside this directory.
        /// </summary>
        public IEnumerable<IFileSystemFile> GetFiles2() =>
            Directory.Exists(FullPath) ? Directory.GetFiles(FullPath).Select(f => new FileSystemFile(f)) : Enumerable.Empty<IFileSystemFile>();

        /// <summary>
        /// Gets the full paths of the directories directly inside this directory.
        /// </summary>
        public IEnumerable<string> GetDirectories() =>
            Directory.Exists(FullPath) ? Directory.GetDirectories(FullPath) : Enumerable.Empty<string>();

        /// <summary>
        /// Gets the full paths of all files in this directory and its sub-directories.
        /// </summary>
        public IEnumerable<string> GetFilesRecursive() =>
            Directory.Exists(FullPath) ? Directory.GetFiles(FullPath, "*", SearchOption.AllDirectories) : Enumerable.Empty<string>();

        /// <summary>
        /// Copies <paramref name="source"/> into this directory as <paramref name="name"/>.
        /// </summary>
        public IFileSystemFile AddFile(IFilePath source, string name, bool overwrite)
        {
            Create();
            var path = GetPath(name);
            File.Copy(source.FullPath, path, overwrite);
            return new FileSystemFile(path);
        }

        public static string[] GetFiles(string directory, string searchPattern) =>
            Directory.Exists(directory) ? Directory.GetFiles(directory, searchPattern) : Array.Empty<string>();

        public static bool DirectoryExists(string directory) => Directory.Exists(directory);

        public static void Create(string path) => Directory.CreateDirectory(path);
    }
}
