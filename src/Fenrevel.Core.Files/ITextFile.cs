namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A text file, read and written whole.
    /// </summary>
    public interface ITextFile : IFileSystemFile
    {
        string FullText { get; set; }
    }
}
