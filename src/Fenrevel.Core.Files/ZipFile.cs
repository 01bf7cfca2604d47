namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A zip archive on disk.
    /// </summary>
    public class ZipFile : FileSystemFile
    {
        public ZipFile(string path) : base(path) { }

        /// <summary>
        /// Extracts the entry <paramref name="entryName"/> to the file <paramref name="destination"/>; null when the archive has no such entry.
        /// </summary>
        public FileSystemFile? ExtractFile(string entryName, string destination)
        {
            using var archive = System.IO.Compression.ZipFile.OpenRead(FullPath);
            var entry = archive.GetEntry(entryName);

            if (entry == null)
                return null;

            System.IO.Compression.ZipFileExtensions.ExtractToFile(entry, destination, true);
            return new FileSystemFile(destination);
        }

        /// <summary>
        /// Zips the contents of <paramref name="sourceDirectory"/> to <paramref name="destinationFile"/>; if that fails the destination is deleted and null returned.
        /// </summary>
        public static ZipFile? CreateFromDirectory(string sourceDirectory, string destinationFile)
        {
            try
            {
                System.IO.Compression.ZipFile.CreateFromDirectory(sourceDirectory, destinationFile);
                return new ZipFile(destinationFile);
            }
            catch (IOException)
            {
                File.Delete(destinationFile);
                return null;
            }
        }
    }
}
