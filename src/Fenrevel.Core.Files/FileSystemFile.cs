namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A file on disk.
    /// </summary>
    public class FileSystemFile : FilePath, IFileSystemFile
    {
        public FileSystemFile(string path) : base(path) { }

        public DateTime LastWriteTime => File.GetLastWriteTime(FullPath);

        public byte[] ToBytes() => File.ReadAllBytes(FullPath);

        public void Delete()
        {
            if (Exists)
                File.Delete(FullPath);
        }

        public static FileSystemFile FromBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
            return new FileSystemFile(path);
        }
    }
}
