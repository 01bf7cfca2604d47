/*
 * Contract for a client data folder: its settings file, layout and history paths, and the Global
 * subfolder.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;

    public interface IClientDataDirectory : IFileSystemDirectory
    {
        ClientSettingsFile Settings { get; }
        FilePath LayoutXml { get; }
        FilePath HistoryDatabase { get; }
        IGlobalDataDirectory Global { get; }
    }
}
