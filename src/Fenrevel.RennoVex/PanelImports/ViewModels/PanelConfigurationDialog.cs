/*
 * Shows the panel imports window as a modal dialog and returns what it collected. It also hands
 * single and multiple file picks to one file dialog that the constructor creates and reuses.
 * GetConfigurations builds a fresh view model on each call from the retriever, that file dialog,
 * the panel-list callback, the limit and the optional prompt. It then blocks on ShowDialog.
 */
using System;
using System.Collections.Generic;
using Fenrevel.Core.Files;
using Fenrevel.Localization;
using Fenrevel.Core.Extensions;
using Fenrevel.RennoVex.PanelImports.Views;
using Fenrevel.RennoVex.Panels;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public sealed class PanelConfigurationDialog : IPanelConfigurationDialog
{
    readonly IPanelConfigurationFileDialog _fileDialog;
    readonly Func<IReadOnlyCollection<IPanelId>> _getPanels;
    readonly IPanelConfigurationRetriever _retriever;

    public PanelConfigurationDialog(IPanelConfigurationRetriever retriever, Func<IReadOnlyCollection<IPanelId>> getPanels)
    {
        _retriever = retriever;
        _getPanels = getPanels;
        _fileDialog = new PanelConfigurationFileDialog();
    }

    public IEnumerable<PanelConfigurationWrapper> GetConfigurations(int panelLimit, Action? limitExceededPrompt = null)
    {
        var viewModel = new PanelImportsWindowViewModel(_retriever, _fileDialog, _getPanels, panelLimit, limitExceededPrompt);
        new PanelImportsWindow(viewModel).ShowDialog();

        // Result is read only after ShowDialog returns, so it holds the view model's state at the
        // moment the window closed.
        return viewModel.Result;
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
