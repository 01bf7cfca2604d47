namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A directory on disk.
    /// </summary>
    public interface IFileSystemDirectory
    {
        string FullPath { get; }
        string GetPath(string name);
        void Create();
        void Delete();
        void Clear();
        void CopyContents(string destination);
        IEnumerable<IFileSystemFile> GetFiles2();
        IEnumerable<string> GetDirectories();
        IEnumerable<string> GetFilesRecursive();
        IFileSystemFile AddFile(IFilePath source, string name, bool overwrite);
    }
}
