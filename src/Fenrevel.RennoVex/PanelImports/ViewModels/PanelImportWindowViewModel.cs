/*
 * Backs the dialog for adding one panel by hand. The user enters an IP address and a user code. On
 * save, the view model may fetch the panel's configuration over the network before it requires a
 * serial number. Each IP/user-code pair is fetched at most once, so after a failed fetch the
 * serial number is the only way forward. A successful save fills Panel.Configuration.Data, sets
 * IsSaved and raises PanelImportSaved for the owning window to act on.
 */
using System.Windows.Input;
using Fenrevel.Localization;
using Fenrevel.RennoVex.Panels;
using Fenrevel.Wpf;
using Fenrevel.Wpf.Controls;
using static Fenrevel.Core.App.MultiValueString;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public class PanelImportWindowViewModel : BindableBase
{
    private readonly IPanelConfigurationRetriever _retriever;
    /// <summary>
    /// Keys of the IP/user-code pairs already sent to the retriever; a pair stored here is never
    /// fetched again.
    /// </summary>
    private readonly HashSet<string> _tftpAttempts;
    private PanelConfigurationWrapper? _panelConfiguration;
    private bool _isImporting;

    public ImportedPanelViewModel Panel { get; } = new();

    public PanelImportWindowViewModel(IPanelConfigurationRetriever retriever)
    {
        _retriever = retriever;
        _panelConfiguration = Panel.Configuration.Data;
        _tftpAttempts = new HashSet<string>();

        SaveCommand = new AsyncDelegateCommand(SaveAsync);
    }

    public event EventHandler? PanelImportSaved;
    public ICommand SaveCommand { get; }

    public bool IsSaved { get; private set; }

    public bool HasConfiguration => _panelConfiguration is not null;

    public bool IsImporting
    {
        get => _isImporting;
        set => SetProperty(ref _isImporting, value);
    }

    public bool HasAttemptedAnyTftp => _tftpAttempts.Any();

    private async Task SaveAsync()
    {
        if (!Panel.IPAddress.Validate() || !Panel.UserCode.Validate())
        {
            return;
        }

        // Fetch only when no configuration is held yet, the user edited the IP or user code, and
        // that pair is new. For example, saving again with the same pair after a failed fetch
        // skips the fetch and goes to serial-number validation.
        bool attemptTftp = !HasConfiguration &&
                           (Panel.IPAddress.HasChanges || Panel.UserCode.HasChanges) &&
                           !_tftpAttempts.Contains(CreateConnectionKey(Panel.IPAddress, Panel.UserCode));
        if (!attemptTftp && !Panel.SerialNumber.Validate())
        {
            return;
        }

        if (attemptTftp)
        {
            // The pair is recorded before the await, so it counts as attempted even when the fetch
            // returns null.
            _tftpAttempts.Add(CreateConnectionKey(Panel.IPAddress, Panel.UserCode));

            IsImporting = true;
            var configuration = await _retriever.FromNetworkAsync(Panel.UserCode, Panel.IPAddress);
            IsImporting = false;
            RaisePropertyChanged(nameof(HasAttemptedAnyTftp));

            if (configuration is null)
            {
                Prompt.Show(
                    Resources
                        .Failed_to_retrieve_the_panel_configuration_file_The_panel_serial_number_is_required_to_add_this_panel,
                    Resources.Error);

                return;
            }

            _panelConfiguration = new PanelConfigurationWrapper(configuration);
            RaisePropertyChanged(nameof(HasConfiguration));
            // The serial number field is filled from the retrieved configuration, with the typed
            // value passed to GetDefaultIfEmpty, and then it must validate before the save goes
            // on.
            Panel.SerialNumber.Value = _panelConfiguration.SerialNumber.GetDefaultIfEmpty(Panel.SerialNumber.Value);
            if (!Panel.SerialNumber.Validate())
            {
                return;
            }
        }

        Panel.Configuration.Data = _panelConfiguration ?? new PanelConfigurationWrapper();
        Panel.Configuration.Data.SerialNumber = Panel.SerialNumber;
        Panel.Configuration.Data.IPAddress = Panel.IPAddress;
        Panel.Configuration.Data.UserCode = Panel.UserCode;
        // The port is set to 32000 whatever the fetched configuration held.
        Panel.Configuration.Data.PortNumber = 32000;

        IsSaved = true;

        //Add panel.
        PanelImportSaved?.Invoke(this, EventArgs.Empty);
    }

    protected static string CreateConnectionKey(string ip, string userCode)
    {
        return (string)Create(ip, userCode);
    }
}
