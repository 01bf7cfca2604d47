/*
 * Contract for a link product's data folder, exposing its Link subfolder.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;

    public interface ILinkDataDirectory : IFileSystemDirectory
    {
        ILinkDirectory Link { get; }
    }
}
