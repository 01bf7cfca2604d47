namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A file on disk.
    /// </summary>
    public interface IFileSystemFile : IFilePath
    {
        DateTime LastWriteTime { get; }
        byte[] ToBytes();
        void Delete();
    }
}
