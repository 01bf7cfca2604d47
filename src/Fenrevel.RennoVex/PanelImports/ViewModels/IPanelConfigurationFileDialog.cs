using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.PanelImports.ViewModels
{
    /// <summary>
    /// The file dialog for panel configuration files (.fpcf).
    /// </summary>
    public interface IPanelConfigurationFileDialog : IFileDialog
    {
    }
}
