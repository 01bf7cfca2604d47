/*
 * Holds one open dialog and one save dialog, built once in the constructor and reused on every
 * call; both start in the user's Documents folder. Each public method shows its dialog modally. It
 * wraps the chosen path in a TextFile, or returns null when the user does not confirm.
 */
using Microsoft.Win32;
using Fenrevel.Core.Files;
using Fenrevel.Localization;
using System;

namespace Fenrevel.SoftwareLicensing.Registration;

internal sealed class LicenseDialogService : ILicenseDialogService
{
    private readonly OpenFileDialog _openFileDialog;
    private readonly SaveFileDialog _saveFileDialog;

    public LicenseDialogService()
    {
        var myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        _saveFileDialog = new SaveFileDialog()
        {
            Title = Resources.Create_License_Request_File,
            DefaultExt = ".licrq",
            OverwritePrompt = false,
            ValidateNames = true,
            InitialDirectory = myDocuments,
            Filter = "License Request File(*.licrq)|*.licrq",
        };
        _openFileDialog = new OpenFileDialog
        {
            Title = Resources.Select_License_File,
            DefaultExt = ".lic",
            CheckFileExists = true,
            InitialDirectory = myDocuments,
            Filter = "License Files(*.lic) | *.lic",
        };
    }

    public ITextFile? GetLicenseFile()
    {
        return ShowDialog(_openFileDialog);
    }

    public ITextFile? GetLicenseRequestFile(string defaultFileName)
    {
        // The extension is appended to the suggested name, so "Acme_PC1" becomes "Acme_PC1.licrq".
        _saveFileDialog.FileName = defaultFileName + ".licrq";
        return ShowDialog(_saveFileDialog);
    }

    private static TextFile? ShowDialog(FileDialog dialog)
    {
        // ShowDialog returns bool?. A null result becomes false through GetValueOrDefault and is
        // treated like Cancel.
        if (dialog.ShowDialog().GetValueOrDefault() is false)
        {
            return null;
        }

        return new TextFile(dialog.FileName);
    }
}
