namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using System.Linq;

    public static class DataUpdates
    {
        /// <summary>
        /// Checks for updates in <paramref name="root"/>'s updates directory.
        /// This method assumes the caller already knows updates exist. Updates
        /// are not immediately applied. This method attempts to prevent updates that
        /// do not make sense from being imported. For example, the program calling
        /// Load should never have access to backups because that is a very dangerous
        /// potential operation.
        /// </summary>
        /// <param name="root">The root directory where the program is running.</param>
        public static UpdateResult Load(IRennoVexDataDirectory root) => Load(root, root.Client, true);
        public static UpdateResult Load(IRennoVexDataDirectory root, IClientDataDirectory clientDestination, bool canFullRestore)
        {
            var result = UpdateResult.None;

            root.Updates.Read(() =>
            {
                root.Updates.Create();
                var settingsFile = root.Updates.Settings;
                var settings = settingsFile.Read();
                settingsFile.Delete(); //Remove it so it's not updated twice

                if (settings != null)
                {
                    switch (settings.Contents)
                    {
                        //Nothing changed. this shouldn't even get into Load(), but it's here anyway.
                        default:
                            return;

                        //Studio databases are meant to replace existing client ones, but only for the global database. Samples (alarm response instructions) are not included and no instructions are overwritten.
                        case DataUpdateType.StudioGlobalChanges:
                        //Studio databases are meant to replace existing local client ones. All keys match? Tags only go so far.
                        case DataUpdateType.StudioLocalChanges:
                            BackUpMainDB(clientDestination);
                            root.Updates.CopyContents(clientDestination.FullPath);
                            break;

                        //Backups NEED to replace the whole program in the directory in which they are placed.
                        case DataUpdateType.Restore:
                            if (canFullRestore)
                                FullRestore(root);
                            break;

                        //Changes to the Main.db file.
                        case DataUpdateType.Import:
                            BackUpMainDB(clientDestination);
                            root.Updates.CopyContents(clientDestination.Global.FullPath);
                            break;
                    }

                    result = new UpdateResult(settings);
                }
            });

            return result;
        }
        private static void FullRestore(IRennoVexDataDirectory root)
        {
            root.GetFiles2().ForEach(f => f.Delete());
            root.GetDirectories().Where(dir => !FileSystemPath.AreEqual(dir, root.Updates.FullPath)).Select(dir => new FileSystemDirectory(dir)).ForEach(d => d.Delete());

            root.Updates.AsRennoVexData().Updates.Delete(); // Updates can't have updates.
            new DataBackupMetadataFile(root.Updates.GetPath(DataBackupMetadataFile.FileName)).Delete(); // Remove the metadata file... it's not supposed to be in the actual RennoVex data.
            root.Updates.CopyContents(root.FullPath);
        }
        private static void BackUpMainDB(IClientDataDirectory clientDestination)
        {
            if (clientDestination.Global.MainDatabase.Exists) // Won't exist until a database is created.
                clientDestination.Global.AddFile(clientDestination.Global.MainDatabase, clientDestination.Global.MainDatabaseBackup.Name, true); // Backup the main database just in case it gets changed. If too much is changed, we can try and reset it by providing an older version in the backup.
        }
    }

    public sealed class UpdateResult
    {
        public DataUpdateType UpdateType { get; } = DataUpdateType.None;

        private UpdateResult() { }
        public UpdateResult(DataUpdateSettings update)
        {
            IsUpdated = true;
            Source = update.Source;
            UpdateType = update.Contents;
        }

        public bool IsUpdated { get; }
        public string? Source { get; }

        public static UpdateResult None => new UpdateResult();
    }
}
