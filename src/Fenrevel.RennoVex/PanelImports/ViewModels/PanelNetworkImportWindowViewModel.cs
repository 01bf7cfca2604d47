using System.Windows.Input;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

/// <summary>
///     The <see cref="PanelNetworkImportWindowViewModel" /> type provides methods to validate and transform the user input
///     in the network import window into expected data.
/// </summary>
public sealed class PanelNetworkImportWindowViewModel : BindableBase
{
    public PanelNetworkImportWindowViewModel()
    {
        UserCode = new PanelUserCodeViewModel(string.Empty);
        // The network number starts at 1.
        NetworkNumber = new PanelNetworkNumberViewModel(1);
        SaveCommand = new DelegateCommand(Save);
    }

    public event EventHandler? Exit;
    public ICommand SaveCommand { get; }
    public PanelUserCodeViewModel UserCode { get; }
    public PanelNetworkNumberViewModel NetworkNumber { get; set; }
    public bool IsSaved { get; set; }

    private void Save()
    {
        // Both fields are validated even if the first fails, so errors can show for each.
        if (!UserCode.Validate() || !NetworkNumber.Validate())
        {
            return;
        }

        IsSaved = true;
        Exit?.Invoke(this, EventArgs.Empty);
    }
}
