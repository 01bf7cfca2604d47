using Fenrevel.RennoVex.Files;
using Fenrevel.RennoVex.StaticTypes;
using Xunit;

namespace Fenrevel.Tests;

public class FilesTests
{
    private static string NewFolder()
    {
        var path = Path.Combine(TestData.Root, "files-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    [Fact]
    public void FileSystemPathsFallUnderTheAlternateFolderAndMatchTheProductPaths()
    {
        var data = new FenrevelFileSystem().Data;

        Assert.StartsWith(TestData.Root, data.FullPath);
        Assert.Equal(Path.Combine(ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath, "config.xml"), data.IntelliView.Link.ConfigXml.FullPath);
        Assert.Equal(ProductTypes.Get(ProductTypeId.Client).DataPath, data.RennoVex.Client.FullPath);
    }

    [Fact]
    public void ClientSettingsAreWrittenWithTheirPasswordEncryptedAndReadBack()
    {
        var settingsFile = new FenrevelFileSystem().Data.RennoVex.Client.Settings;
        var settings = new ClientSettings { Uri = "1.2", DatabasePassword = "panel-secret", ResponsibilityGroup = 3 };

        settingsFile.Write(settings);
        var read = settingsFile.Read();

        Assert.Equal("panel-secret", settings.DatabasePassword);
        Assert.DoesNotContain("panel-secret", File.ReadAllText(settingsFile.FullPath));
        Assert.Equal("panel-secret", read.DatabasePassword);
        Assert.Equal(3, read.ResponsibilityGroup);
    }

    [Fact]
    public void ImportCopiesTheUpdateIntoGlobalBacksUpMainDatabaseAndEmptiesUpdates()
    {
        var root = new RennoVexDataDirectory(NewFolder());
        var global = root.Client.Global;
        global.Create();
        File.WriteAllText(global.MainDatabase.FullPath, "old");

        Assert.True(root.Updates.Write(() =>
        {
            root.Updates.Create();
            File.WriteAllText(root.Updates.GetPath(GlobalDataDirectory.DatabaseFileName), "new");
            root.Updates.Settings.Write(new DataUpdateSettings { Contents = DataUpdateType.Import, Source = "studio" });
        }));
        Assert.True(root.Updates.HasUpdates);

        var result = DataUpdates.Load(root);

        Assert.True(result.IsUpdated);
        Assert.Equal(DataUpdateType.Import, result.UpdateType);
        Assert.Equal("studio", result.Source);
        Assert.Equal("new", File.ReadAllText(global.MainDatabase.FullPath));
        Assert.Equal("old", File.ReadAllText(global.MainDatabaseBackup.FullPath));
        Assert.Empty(root.Updates.GetFilesRecursive());
        Assert.False(root.Updates.HasUpdates);
    }

    [Fact]
    public void RestoreReplacesTheDataOnlyWhenAFullRestoreIsAllowed()
    {
        var root = new RennoVexDataDirectory(NewFolder());
        void Stage() => root.Updates.Write(() =>
        {
            root.Updates.Create();
            Directory.CreateDirectory(root.Updates.GetPath("Client"));
            File.WriteAllText(Path.Combine(root.Updates.GetPath("Client"), "restored.txt"), "r");
            root.Updates.Settings.Write(new DataUpdateSettings { Contents = DataUpdateType.Restore });
        });
        root.Client.Create();
        File.WriteAllText(root.Client.GetPath("current.txt"), "c");

        Stage();
        DataUpdates.Load(root, root.Client, false);
        Assert.True(File.Exists(root.Client.GetPath("current.txt")));
        Assert.False(File.Exists(root.Client.GetPath("restored.txt")));

        Stage();
        DataUpdates.Load(root, root.Client, true);
        Assert.False(File.Exists(root.Client.GetPath("current.txt")));
        Assert.True(File.Exists(root.Client.GetPath("restored.txt")));
    }

    [Fact]
    public void BackupZipCarriesItsMetadataAndLeavesNoneInTheSource()
    {
        var root = new RennoVexDataDirectory(NewFolder());
        root.Client.Create();
        File.WriteAllText(root.Client.GetPath("a.txt"), "a");
        var destination = Path.Combine(NewFolder(), "backup" + DataBackupFile.DefaultExtension);

        var backup = root.Zip(destination);

        Assert.True(backup.Exists);
        Assert.Equal(Environment.MachineName, backup.Metadata.ComputerName);
        Assert.False(File.Exists(root.GetPath(DataBackupMetadataFile.FileName)));
    }

    [Fact]
    public void UpdatesAreWrittenOnlyIntoAnEmptyUpdatesDirectory()
    {
        var root = new RennoVexDataDirectory(NewFolder());
        root.Updates.Create();
        File.WriteAllText(root.Updates.GetPath("pending.db"), "p");
        var written = false;

        Assert.False(root.Updates.Write(() => written = true));
        Assert.False(written);
    }
}
