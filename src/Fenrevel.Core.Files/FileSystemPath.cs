namespace Fenrevel.Core.Files
{
    /// <summary>
    /// Joins and compares file system paths.
    /// </summary>
    public static class FileSystemPath
    {
        public static string Create(params string[] parts) => Path.Combine(parts);

        public static string GetDirectory(string path) => Path.GetDirectoryName(path);

        public static bool AreEqual(string path, string path2) =>
            string.Equals(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(path2).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
    }
}
