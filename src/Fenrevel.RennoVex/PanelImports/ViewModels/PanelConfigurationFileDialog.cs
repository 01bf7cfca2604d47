/*
 * Defines the panel configuration file type and a file dialog wrapper for it. The type is .fpcf,
 * labelled with a localized resource string. The wrapper opens in the user's documents directory
 * with that filter. Single selection, multiple selection and the extension set are all passed
 * straight through to the inner dialog.
 */
using System.Collections.Generic;
using Fenrevel.Core.Files;
using Fenrevel.Localization;
using Fenrevel.RennoVex.Wpf.Controls;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public sealed class PanelConfigurationFileExtensions : FileExtensions
{
    public PanelConfigurationFileExtensions() : base(Resources.Panel_Configuration_Files, new[] { ".fpcf" })
    {
    }
}

public sealed class PanelConfigurationFileDialog : IPanelConfigurationFileDialog
{
    readonly IFileDialog _fileDialog;
    public PanelConfigurationFileDialog()
    {
        _fileDialog = new FileDialog(FileSystem.UserDocumentsDirectory, new PanelConfigurationFileExtensions());
    }
    public IFilePath? SelectFile(string defaultFileName)
    {
        return _fileDialog.SelectFile(defaultFileName);
    }

    public IEnumerable<IFilePath> SelectFiles()
    {
        return _fileDialog.SelectFiles();
    }

    public FileExtensions Extensions => _fileDialog.Extensions;
}
