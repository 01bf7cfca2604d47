/*
 * Contract for loading a PanelConfigurationFile from a stream or a file path, each with an
 * overload taking a password.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration
{
    public interface IPanelConfigurationFileReader
    {
        PanelConfigurationFile ReadFromStream(Stream stream);
        PanelConfigurationFile ReadFromStream(Stream stream, string password);

        PanelConfigurationFile ReadFromFileSystemFile(string filePath);
        PanelConfigurationFile ReadFromFileSystemFile(string filePath, string password);
    }
}
