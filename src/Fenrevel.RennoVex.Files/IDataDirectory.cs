/*
 * Contract for the data root: one folder per link product, the RennoVex data folder and its demo
 * backup.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;

    public interface IDataDirectory : IFileSystemDirectory
    {
        ILinkDataDirectory IntelliView { get; }
        ILinkDataDirectory Bacnet { get; }
        ILinkDataDirectory Modbus { get; }
        IRennoVexDataDirectory RennoVex { get; }
        IRennoVexDataDirectory RennoVexDemoBackup { get; }
    }
}
