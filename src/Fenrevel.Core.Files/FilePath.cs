namespace Fenrevel.Core.Files
{
    /// <summary>
    /// The path of a file that may or may not exist.
    /// </summary>
    public class FilePath : IFilePath
    {
        public FilePath(string path)
        {
            FullPath = path;
        }

        public string FullPath { get; }
        public string Name => Path.GetFileName(FullPath);
        public string Extension => Path.GetExtension(FullPath);
        public bool Exists => File.Exists(FullPath);

        /// <summary>
        /// Gets a new, empty temporary file.
        /// </summary>
        public static FilePath GetTemporary() => new FilePath(Path.GetTempFileName());

        public static implicit operator FilePath(string path) => new FilePath(path);

        public override string ToString() => FullPath;
    }
}
