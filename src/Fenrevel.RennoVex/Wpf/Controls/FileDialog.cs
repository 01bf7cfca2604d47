/*
 * Lets the user pick one or many files through a reused WPF open-file dialog that is filtered by
 * the given extensions. Each successful pick moves the dialog's starting folder to the chosen
 * file's folder, so the next call opens there. Single selection also rejects unsupported
 * extensions with a prompt and clears a read-only flag before it returns the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Fenrevel.Core.Files;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.RennoVex.Wpf.Controls;

public sealed class FileDialog : IFileDialog
{
    private readonly OpenFileDialog _dialog;

    public FileDialog(string initialDirectory, FileExtensions extensions)
    {
        Extensions = extensions;
        _dialog = new()
        {
            Filter = extensions.Filter,
            InitialDirectory = initialDirectory,
        };
    }

    public FileExtensions Extensions { get; }

    public IFilePath? SelectFile(string? defaultFileName)
    {
        _dialog.Multiselect = false;
        _dialog.FileName = defaultFileName.GetDefaultIfEmpty(_dialog.FileName);

        if (_dialog.ShowDialog() != true || _dialog.FileName.IsNullOrEmpty())
        {
            return null;
        }

        FilePath filePath = _dialog.FileName;
        _dialog.InitialDirectory = filePath.Directory;

        // The dialog filter does not stop a typed name with another extension, so the extension is
        // checked again here.
        if (!Extensions.Contains(filePath.Extension))
        {
            Prompt.Show(Localization.Resources.Invalid_File, Localization.Resources.Error);
            return null;
        }

        _dialog.FileName = filePath.Name;
        var attributes = File.GetAttributes(filePath.FullPath);

        if ((attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
        {
            return filePath;
        }

        // A read-only file is made writable first; if that fails, the file is refused with a
        // prompt.
        try
        {
            attributes &= ~FileAttributes.ReadOnly;
            File.SetAttributes(filePath.FullPath, attributes);
        }
        catch
        {
            Prompt.Show(Localization.Resources.File_could_not_be_added_as_it_is_marked_Readonly, Localization.Resources.Error);
            return null;
        }

        return filePath;
    }

    public IEnumerable<IFilePath> SelectFiles()
    {
        _dialog.Multiselect = true;
        var fullFilenames = _dialog.ShowDialog() == true ? _dialog.FileNames : Array.Empty<string>();
        var filePaths = fullFilenames.Select(f => (FilePath)f).ToList();

        if (filePaths.Count > 0)
        {
            _dialog.InitialDirectory = filePaths[0].Directory;
        }

        // Unsupported files are dropped without a prompt, unlike SelectFile, and a cancelled
        // dialog gives an empty list.
        return filePaths.Where(file => Extensions.Contains(file.Extension)).ToList();
    }
}
