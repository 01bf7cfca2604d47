/*
 * Contract for the shared global folder: the main database and its backup file, four media
 * folders, and Build, which creates them.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;

    public interface IGlobalDataDirectory : IFileSystemDirectory
    {
        FilePath MainDatabase { get; }
        IFileSystemFile MainDatabaseBackup { get; }
        IFileSystemDirectory Icons { get; }
        IFileSystemDirectory Backgrounds { get; }
        IFileSystemDirectory Audio { get; }
        IFileSystemDirectory Images { get; }
        void Build();
    }
}
