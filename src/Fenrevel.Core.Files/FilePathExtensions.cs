namespace Fenrevel.Core.Files
{
    public static class FilePathExtensions
    {
        /// <summary>
        /// The file at the path, to delete or read.
        /// </summary>
        public static IFileSystemFile AsFile(this IFilePath source) => new FileSystemFile(source.FullPath);

        extension(FilePath source)
        {
            /// <summary>
            /// The folder that holds the file.
            /// </summary>
            public string Directory => System.IO.Path.GetDirectoryName(source.FullPath);
        }
    }
}
