/*
 * Contract for saving a PanelConfigurationFile to a stream or a file path; each target has a plain
 * overload and one taking a password.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration
{
    public interface IPanelConfigurationFileWriter
    {
        void WriteToStream(Stream stream, PanelConfigurationFile panelConfigurationFile);
        void WriteToStream(Stream stream, PanelConfigurationFile panelConfigurationFile, string password);

        void WriteToFileSystemFile(string filePath, PanelConfigurationFile panelConfigurationFile);
        void WriteToFileSystemFile(string filePath, PanelConfigurationFile panelConfigurationFile, string password);
    }
}
