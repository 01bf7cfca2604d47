namespace Fenrevel.Core.Files
{
    /// <summary>
    /// The path of a file that may or may not exist.
    /// </summary>
    public interface IFilePath
    {
        string FullPath { get; }
        string Name { get; }
        string Extension { get; }
        bool Exists { get; }
    }
}
