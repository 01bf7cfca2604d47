/*
 * Holds an optional PanelConfigurationWrapper and raises change notification when Data is
 * replaced.
 */
using Fenrevel.RennoVex.Panels;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public sealed class PanelConfigurationViewModel : BindableBase
{
    private PanelConfigurationWrapper? _data;

    /// <summary>
    /// Leaves Data null, so ImportedPanelViewModel skips its local configuration checks.
    /// </summary>
    public PanelConfigurationViewModel()
    {
    }

    public PanelConfigurationViewModel(PanelConfigurationWrapper configuration)
    {
        _data = configuration;
    }

    public PanelConfigurationWrapper? Data
    {
        get => _data;
        set => SetProperty(ref _data, value);
    }
}
