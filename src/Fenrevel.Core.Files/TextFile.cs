namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A text file, read and written whole.
    /// </summary>
    public class TextFile : FileSystemFile, ITextFile
    {
        public TextFile(string path) : base(path) { }

        public string FullText
        {
            get => File.ReadAllText(FullPath);
            set => File.WriteAllText(FullPath, value);
        }
    }
}
