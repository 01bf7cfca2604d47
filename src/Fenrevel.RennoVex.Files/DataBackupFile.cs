namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using System.Diagnostics.CodeAnalysis;

    public sealed class DataBackupFile : ZipFile
    {
        private SystemBackupMetadata? _metadata;

        public DataBackupFile(string path) : base(path) { }

        public SystemBackupMetadata? Metadata
        {
            get
            {
                if (_metadata == null)
                {
                    var metadataFile = ExtractFile(DataBackupMetadataFile.FileName, FilePath.GetTemporary().FullPath);

                    if (metadataFile != null)
                    {
                        try
                        {
                            _metadata = new DataBackupMetadataFile(metadataFile.FullPath).Read();
                        }
                        finally
                        {
                            metadataFile.Delete();
                        }
                    }
                }

                return _metadata;
            }
        }

        /// <summary>
        /// Gets the built-in, recommended backup file extension.
        /// </summary>
        public static string DefaultExtension { get; } = ".pbak";

        /// <summary>
        /// Zips the contents of a directory (<paramref name="sourceDirectory"/>) to an archive file as specified by <paramref name="destinationFile"/>.
        /// </summary>
        /// <param name="sourceDirectory">The full path of the directory to zip.</param>
        /// <param name="destinationFile">The path and name of the backup </param>
        /// <returns>A new backup file.</returns>
        public static DataBackupFile? Zip(string? sourceDirectory, string destinationFile)
        {
            var m = new DataBackupMetadataFile(FileSystemPath.Create(sourceDirectory, DataBackupMetadataFile.FileName));

            m.Write(new SystemBackupMetadata()); //Put something in the metadata file so it's not just zero bytes when placed in the archive, xD
            var zip = ZipFile.CreateFromDirectory(sourceDirectory, destinationFile);
            m.Delete(); //We don't want a 0-byte metadata file in the updates directory

            return zip == null ? null : new DataBackupFile(zip.FullPath);
        }
    }

    public sealed class DataBackupMetadataFile : JsonFile<SystemBackupMetadata>
    {
        public static readonly string FileName = "metadata";

        public DataBackupMetadataFile(string path) : base(path) { }
    }

    public sealed class SystemBackupMetadata
    {
        public string ComputerName { get; set; } = System.Environment.MachineName;
        public System.DateTime BackupDate { get; set; } = System.DateTime.Now;
    }
}
