/*
 * View model for one panel being imported, wrapping a PanelConfigurationViewModel and exposing
 * user code, IP address and serial number fields built from its data. Edits to each field reach a
 * per-field debouncer and then a validator that writes the valid value back into Data. When all
 * three fields are valid, the status returns to Normal, details are cleared and PanelStatusChange
 * is raised with the serial number. ValidateLocalConfiguration builds the initial status and
 * detail messages from the imported data.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;

using Fenrevel.Localization;
using Fenrevel.RennoVex.Panels;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

public class ImportedPanelViewModel : BindableBase
{
    private readonly IReadOnlyCollection<IPanelId>? _existingPanels;

    private PanelStatus _panelStatus;

    /// <summary>
    /// Without Data the fields start from null values, and with no existing panels the overwrite
    /// warning never appears.
    /// </summary>
    public ImportedPanelViewModel() : this(new PanelConfigurationViewModel(), null)
    {
    }

    /// <summary>
    /// Each field has its own debouncer, created with a one-second interval at ApplicationIdle
    /// priority.
    /// </summary>
    protected DispatcherDebouncer UserCodeValidationDebouncer { get; } = new DispatcherDebouncer(DispatcherPriority.ApplicationIdle, TimeSpan.FromSeconds(1));

    protected DispatcherDebouncer IPAddressValidationDebouncer { get; } = new DispatcherDebouncer(DispatcherPriority.ApplicationIdle, TimeSpan.FromSeconds(1));

    protected DispatcherDebouncer SerialNumberValidationDebouncer { get; } = new DispatcherDebouncer(DispatcherPriority.ApplicationIdle, TimeSpan.FromSeconds(1));

    public ObservableCollection<string> PanelDetails { get; set; } = [];

    public ImportedPanelViewModel(PanelConfigurationViewModel configuration,
        IReadOnlyCollection<IPanelId>? existingPanels)
    {
        _existingPanels = existingPanels;

        Configuration = configuration;

        // The callback only schedules validation through the debouncer; it does not validate
        // immediately.
        UserCode = new PanelUserCodeViewModel(configuration.Data?.UserCode, () =>
        {
            UserCodeValidationDebouncer.BeginInvoke(ValidateUserCode);
        });
        IPAddress = new IPAddressViewModel(configuration.Data?.IPAddress, () =>
        {
            IPAddressValidationDebouncer.BeginInvoke(ValidateIPAddress);
        });

        SerialNumber = new PanelSerialNumberViewModel(configuration.Data?.SerialNumber, () =>
        {
            SerialNumberValidationDebouncer.BeginInvoke(ValidateSerialNumber);
        });
    }

    public event EventHandler<string>? PanelStatusChange;

    public PanelConfigurationViewModel Configuration { get; }

    public PanelUserCodeViewModel UserCode { get; set; }

    public IPAddressViewModel IPAddress { get; set; }

    public PanelSerialNumberViewModel SerialNumber { get; set; }

    public PanelStatus PanelStatus
    {
        get => _panelStatus;
        set => SetProperty(ref _panelStatus, value);
    }

    public void ValidateLocalConfiguration()
    {
        if (Configuration is { Data: not null })
        {
            // Split always yields at least one element, so octets[0] exists even for an empty
            // value.
            string[] octets = IPAddress.Value.Split('.');
            if (IPAddress.CurrentValue.IsNullOrEmpty())
            {
                PanelDetails.Add(Resources.Panel_Configuration_does_not_contain_an_IP_Address);
                PanelStatus = PanelStatus.Error;
            }
            else if (octets[0]?.ToInt() == 0)
            {
                PanelDetails.Add(Resources.Panel_Configuration_contains_an_invalid_IP_Address);
                PanelStatus = PanelStatus.Error;
            }

            if (UserCode.CurrentValue.IsNullOrEmpty())
            {
                PanelDetails.Add(Resources.The_User_Code_is_invalid);
                PanelStatus = PanelStatus.Error;
            }

            if (!SerialNumber.Validate())
            {
                PanelDetails.Add(Resources.Serial_Number_is_not_configured_correctly);
                PanelStatus = PanelStatus.Error;
            }

            // Status is never reset here, so detail lines are added to what the collection already
            // holds.
            if (PanelStatus != PanelStatus.Error)
            {
                if (Configuration.Data.Configuration is not null)
                {
                    if (Configuration.Data.IPAddress.IsNullOrWhiteSpace() && !IPAddress.CurrentValue.IsNullOrWhiteSpace())
                    {
                        // Blank fields in the stored data are filled from the edited fields before
                        // details are built.
                        Configuration.Data.IPAddress = IPAddress;
                    }

                    if (Configuration.Data.SerialNumber.IsNullOrWhiteSpace() && !SerialNumber.CurrentValue.IsNullOrWhiteSpace())
                    {
                        Configuration.Data.SerialNumber = SerialNumber;
                    }

                    string panelUserCodeDetails = PanelConfigurationDetails.GetUserCodeDetails(Configuration.Data.Configuration, UserCode.CurrentValue);
                    string panelSettings = PanelConfigurationDetails.GetPanelSettingDetails(Configuration.Data.Configuration);

                    if (!string.IsNullOrEmpty(panelUserCodeDetails))
                    {
                        PanelDetails.Add(panelUserCodeDetails);
                    }

                    if (!string.IsNullOrEmpty(panelSettings))
                    {
                        PanelDetails.Add(panelSettings);
                    }
                }

                // A serial already present among existing panels sets Warning and returns,
                // skipping the check below.
                if (_existingPanels is not null && _existingPanels.Select(p => p.SerialNumber).Contains(SerialNumber))
                {
                    PanelDetails.Add(Resources.Panel_exists_in_current_configuration_it_will_be_overwritten_with_the_latest_imported_data);
                    PanelStatus = PanelStatus.Warning;
                    return;
                }

                // Any detail line, such as user code or settings details, moves Normal to Warning;
                // an existing Warning is left unchanged.
                if (PanelDetails.Count > 0)
                {
                    if (PanelStatus == PanelStatus.Normal)
                    {
                        PanelStatus = PanelStatus.Warning;
                    }
                }
            }
        }
    }

    public virtual void Remove()
    {
        PanelDetails.Clear();
    }

    private void ValidateIPAddress()
    {
        // An invalid value, or missing Data, leaves both the stored data and the status unchanged.
        if (IPAddress.Validate() && Configuration.Data is not null)
        {
            Configuration.Data.IPAddress = IPAddress;
            ValidateAllProperties();
        }
    }

    private void ValidateUserCode()
    {
        if (UserCode.Validate() && Configuration.Data is not null)
        {
            Configuration.Data.UserCode = UserCode;
            ValidateAllProperties();
        }
    }

    private void ValidateSerialNumber()
    {
        // Unlike the IP and user code handlers, an invalid serial clears the details and raises
        // PanelStatusChange without changing PanelStatus.
        if (SerialNumber.Validate() && Configuration.Data is not null)
        {
            Configuration.Data.SerialNumber = SerialNumber;
            ValidateAllProperties();
        }
        else
        {
            PanelDetails.Clear();
            ReturnConfigurationToNormal();
        }
    }

    private void ValidateAllProperties()
    {
        // Unless all three fields are valid, status and details are left as they are.
        if (IPAddress.Validate() && UserCode.Validate() && SerialNumber.Validate())
        {
            PanelStatus = PanelStatus.Normal;
            PanelDetails.Clear();
            ReturnConfigurationToNormal();
        }
    }

    protected void ReturnConfigurationToNormal()
    {
        // Subscribers receive the current serial value as the event argument.
        PanelStatusChange?.Invoke(this, SerialNumber.Value);
    }
}
