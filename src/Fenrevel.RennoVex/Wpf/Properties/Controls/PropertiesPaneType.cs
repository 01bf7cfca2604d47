/*
 * Defines the "properties" pane with closeOnHide off. Each new view and the pane title share the
 * one injected view model.
 */
using System.Windows.Controls;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;

namespace Fenrevel.RennoVex.Wpf.Properties.Controls;

public sealed class PropertiesPaneType(PropertiesPaneViewModel viewModel) : PaneType("properties", closeOnHide: false)
{
    private readonly PropertiesPaneViewModel _viewModel = viewModel;

    protected override IPaneTitle GetTitle(string[] args) => _viewModel;

    protected override object CreateView(string[] args) => new PropertiesPane(_viewModel);
}
