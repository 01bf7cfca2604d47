/*
 * Adds to the file dialog interfaces a method that returns panel configuration wrappers, given a
 * panel limit and an optional action for when it is exceeded.
 */
using Fenrevel.Core.Files;
using Fenrevel.RennoVex.Panels;
using System;
using System.Collections.Generic;

namespace Fenrevel.RennoVex.PanelImports.ViewModels
{
    public interface IPanelConfigurationDialog : IPanelConfigurationFileDialog, IFileDialog
    {
        IEnumerable<PanelConfigurationWrapper> GetConfigurations(int panelLimit, Action limitExceededPrompt = null);
    }
}
