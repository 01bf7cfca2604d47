/*
 * Drives the batch panel-import window. Panels are added one at a time through a nested dialog,
 * read from a whole network through the retriever, or loaded from dropped or browsed files, and
 * each candidate passes through AddValidPanel into Panels. Every add command is gated by CanAdd,
 * which compares existing plus pending panels with the panel limit, and RaiseCommandChanged makes
 * the commands re-query that gate after an import. Network and file imports report progress
 * through TotalPanels, CurrentPanel and PanelImportMessage, which ResetMessage clears. Save turns
 * Panels into Result, and Cancel asks each pending panel to remove itself.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Fenrevel.Core.Files;
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.RennoVex.Panels;
using Fenrevel.RennoVex.PanelImports.Views;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

using static Resources;

/// <summary>
/// The <see cref="PanelImportsWindowViewModel" /> type provides a UI view model class for the RennoVex batch panel import UI.
/// </summary>
public class PanelImportsWindowViewModel : BindableBase
{
    private readonly IFileDialog _panelFileSelector;
    private readonly IPanelConfigurationRetriever _retriever;
    /// <summary>
    /// Filled by a single call to getPanels in the constructor; every later duplicate check and
    /// limit check reads this collection.
    /// </summary>
    private readonly IReadOnlyCollection<IPanelId> _existingPanels;
    private readonly Action? _limitExceededPrompt;
    /// <summary>
    /// Upper bound on existing plus pending panels; CanAdd needs the count to be strictly below it.
    /// </summary>
    private readonly int _panelLimit;
    private bool _canDrop = true;
    private int _totalPanels;
    private int _currentPanel;
    /// <summary>
    /// Counts imported panels whose serial number matches an existing panel. The browse and network
    /// paths increment it and RemovePanel decrements it, and the limit checks subtract it so that
    /// re-added panels do not count against the limit.
    /// </summary>
    private int _totalDuplicatePanelCount;
    private string _panelImportMessage = Resources.Retrieving_Panel_Configurations;
    private bool _panelImporterError;
    private bool _isImporting;
    private NetworkFeedback? _feedback;
    /// <summary>
    /// Kept for the whole network import so that OnNetworkPanelImport can read the chosen network
    /// number and user code while the fetch runs.
    /// </summary>
    private PanelNetworkImportWindowViewModel? _networkEditor;

    public ObservableCollection<ImportedPanelViewModel> Panels { get; } = new();
    public IEnumerable<PanelConfigurationWrapper> Result { get; private set; } = Enumerable.Empty<PanelConfigurationWrapper>();


    ///<param name="getPanels"> Function to fetch existing panels from the current UI.</param>
    public PanelImportsWindowViewModel(IPanelConfigurationRetriever retriever, IFileDialog panelFileSelector, Func<IReadOnlyCollection<IPanelId>> getPanels, int panelLimit, Action? limitExceededPrompt = null)
    {
        _panelFileSelector = panelFileSelector;
        _retriever = retriever;
        _existingPanels = getPanels();
        _panelLimit = panelLimit;
        _limitExceededPrompt = limitExceededPrompt;

        // The four add commands share the CanAdd gate, so they all turn off together once the
        // limit is reached.
        AddSinglePanelCommand = new DelegateCommand(Add, CanAdd);
        AddPanelNetworkCommand = new AsyncDelegateCommand(NetworkLoadingAsync, CanAdd);
        BrowseCommand = new AsyncDelegateCommand(BrowseAsync, CanAdd);
        DropCommand = new AsyncDelegateCommand<IEnumerable<string>>(DropAsync, _ => CanAdd());
        SaveCommand = new DelegatePredicateCommand(Save);
        RemoveCommand = new DelegateCommand<ImportedPanelViewModel>(RemovePanel);
        CancelCommand = new DelegateCommand(Cancel);
    }

    /// <summary>
    /// Raised with a localized message when a network import yields no buildings or a loaded file
    /// contains none.
    /// </summary>
    public event EventHandler<string>? Error;
    public ICommand RemoveCommand { get; }
    public ICommand CancelCommand { get; }

    public IPredicateCommand SaveCommand { get; }
    public DelegateCommand AddSinglePanelCommand { get; }
    public AsyncDelegateCommand AddPanelNetworkCommand { get; }
    public AsyncDelegateCommand BrowseCommand { get; }
    public AsyncDelegateCommand<IEnumerable<string>> DropCommand { get; }

    public int TotalPanels
    {
        get => _totalPanels;
        set => SetProperty(ref _totalPanels, value);
    }

    public int CurrentPanel
    {
        get => _currentPanel;
        set => SetProperty(ref _currentPanel, value);
    }

    public bool PanelImporterError
    {
        get => _panelImporterError;
        set => SetProperty(ref _panelImporterError, value);
    }

    public bool IsImporting
    {
        get => _isImporting;
        set => SetProperty(ref _isImporting, value);
    }

    public bool CanDrop
    {
        get => _canDrop;
        set => SetProperty(ref _canDrop, value);
    }

    public string PanelImportMessage
    {
        get => _panelImportMessage;
        set => SetProperty(ref _panelImportMessage, value);
    }

    /// <summary>
    /// Example: with 3 existing panels, 2 pending and a limit of 5, 5 &lt; 5 is false, so adding is
    /// disabled.
    /// </summary>
    private bool CanAdd() => GetPanelCount() < _panelLimit;

    /// <summary>
    /// Called after each add path finishes, so that the commands re-query CanAdd now that
    /// Panels.Count may have changed.
    /// </summary>
    private void RaiseCommandChanged()
    {
        AddSinglePanelCommand?.RaiseCanExecuteChanged();
        AddPanelNetworkCommand?.RaiseCanExecuteChanged();
        BrowseCommand?.RaiseCanExecuteChanged();
        DropCommand?.RaiseCanExecuteChanged();
    }

    private void Add()
    {
        PanelImportWindowViewModel viewModel = new(_retriever);
        // CanDrop stays false for as long as the modal dialog is open.
        CanDrop = false;
        //Show a new panel import window.
        new PanelImportWindow(viewModel).ShowDialog();
        CanDrop = true;
        // Only a dialog that reached its save path adds a panel; closing it any other way adds
        // nothing.
        if (viewModel.IsSaved)
        {
            AddValidPanel(viewModel.Panel.Configuration);
        }

        RaiseCommandChanged();
    }

    public bool Save()
    {
        // Result is a deferred query. The default configurations are built and the status handlers
        // detached when a caller enumerates Result, not when Save runs, and each enumeration runs
        // the lambda again.
        Result = Panels.Select(p =>
        {
            var config = p.Configuration;
            if (config.Data is null)
            {
                // A panel without fetched data gets a configuration built from its own fields,
                // with the serial number as its name and port 32000.
                config.Data = new PanelConfigurationWrapper
                {
                    SerialNumber = p.SerialNumber,
                    IPAddress = p.IPAddress,
                    PortNumber = 32000,
                    UserCode = p.UserCode,
                    Name = p.SerialNumber
                };
            }

            p.PanelStatusChange -= PanelsStatusCheck;

            return p.Configuration.Data;
        });
        return true;
    }

    private void RemovePanel(ImportedPanelViewModel panel)
    {
        Panels.Remove(panel);
        panel.Remove();

        // Removing a panel that duplicated an existing serial number takes back the count added
        // during import.
        if (_existingPanels.Select(p => p.SerialNumber).Contains(panel.SerialNumber))
        {
            _totalDuplicatePanelCount--;
        }

        panel.PanelStatusChange -= PanelsStatusCheck;

        // The error flag is cleared only when no remaining panel has Error status; otherwise the
        // early return leaves it set.
        foreach (var p in Panels)
        {
            if (p.PanelStatus == PanelStatus.Error)
            {
                return;
            }
        }

        PanelImporterError = false;
    }

    private async Task NetworkLoadingAsync()
    {
        // A fresh editor is made for each run; the event handler reads its network number and user
        // code during the fetch.
        _networkEditor = new();
        CanDrop = false;
        new PanelNetworkImportWindow(_networkEditor).ShowDialog();
        CanDrop = true;

        if (_networkEditor.IsSaved)
        {
            PanelNetworkNumberViewModel networkNumber = _networkEditor.NetworkNumber;

            IsImporting = true;
            _feedback = new NetworkFeedback(networkNumber);
            // Panels arrive one at a time through NetworkPanelImport while FromNetworkAsync runs,
            // and the handler is detached once the fetch completes.
            _feedback.NetworkPanelImport += OnNetworkPanelImport;

            // A null result and a null Buildings both become an empty array, which is reported as
            // an error below.
            BuildingData[] containers =
                (await _retriever.FromNetworkAsync(_feedback, _networkEditor.UserCode, null)
                )?.Buildings ?? Array.Empty<BuildingData>();
            _feedback.NetworkPanelImport -= OnNetworkPanelImport;
            RaiseCommandChanged();

            if (containers.Length == 0)
            {
                // When particular panels failed, their identifiers are joined one per line into
                // the message; otherwise a generic failure is reported.
                if (_feedback.PanelsNotRetrieved.Count > 0)
                {
                    var message = Unable_to_retrieve_configuration_from_the_following_panels_placeholder0.FormatCurrentCulture(string.Join("\n", _feedback.PanelsNotRetrieved));
                    Error?.Invoke(this, message);
                }
                else
                {
                    Error?.Invoke(this, Failed_to_retrieve_panel_configuration);
                }
            }

            // Runs after success and after failure alike, clearing the progress values and
            // IsImporting.
            ResetMessage();
        }
    }

    private async Task DropAsync(IEnumerable<string> files)
    {
        // Dropped paths are wrapped as FilePath so that drops and the file dialog share
        // LoadFilesAsync.
        var filePaths = files.Select(f => new FilePath(f)).ToList();
        await LoadFilesAsync(filePaths);
    }

    private async Task BrowseAsync()
    {
        var files = _panelFileSelector.SelectFiles();
        await LoadFilesAsync(files);
    }

    private async Task LoadFilesAsync(IEnumerable<IFilePath> files)
    {
        // Files whose extension is not among the dialog's extensions are skipped, and the filtered
        // list is built before the loop starts.
        foreach (IFilePath file in files.Where(f => _panelFileSelector.Extensions.Contains(f.Extension)).ToList())
        {
            IsImporting = true;
            // Overwritten for every panel, so after the loop it holds the result for the file's
            // last panel.
            bool isPanelLimitExceeded = false;

            BuildingContainer? buildingsContainer = await _retriever.FromFileAsync(file.FullPath);

            if (buildingsContainer is not null)
            {
                // A file with a single building named NonNetworkedBuildingName is imported as one
                // panel: only the first panel of that building is used, and no IP lookup runs.
                if (buildingsContainer.Buildings.Length == 1 &&
                    buildingsContainer.Buildings.First().Name == DBFetcher.NonNetworkedBuildingName)
                {
                    AddValidPanel(
                        new PanelConfigurationViewModel(
                            new PanelConfigurationWrapper(
                                buildingsContainer.Buildings.First().Panels.First()
                            )
                        )
                    );

                    //Not networked and shouldn't worry about IP Address for network.
                    ResetMessage();
                }
                else
                {
                    //Import is a network building.
                    buildingsContainer.Buildings.ForEach(b => TotalPanels += b.Panels.Length);
                    // TotalPanels was summed across all buildings just above, so the progress
                    // message counts against the file's full panel count.
                    foreach (var building in buildingsContainer.Buildings)
                    {
                        for (var i = 0; i < building.Panels.Length; i++)
                        {
                            var panel = building.Panels[i];
                            // The network id comes from the panel's SystemOptions struct, and the
                            // IP comes from its EthernetId options when they are present.
                            var systemOptions = panel.GetStruct<PanelFlash.SystemOptions>();
                            byte networkId = systemOptions.NetworkId;
                            var ipAddress =
                                PanelConfigurationWrapper.GetIPAddress(panel.GetStruct<PanelFlash.EthernetId>()?.Options);
                            string configurationIP;

                            // With no stored IP, the address is looked up over the network by
                            // network id and the PanelIndex of the Addresses entry at the same
                            // position, so Addresses and Panels must line up by index.
                            if (string.IsNullOrEmpty(ipAddress))
                            {
                                configurationIP =
                                    await PanelConfigurationExtensions.GetIPAddressFromNetworkAsync(networkId,
                                        building.Addresses[i].PanelIndex);
                            }
                            else
                            {
                                configurationIP = ipAddress;
                            }

                            var wrapper = new PanelConfigurationWrapper(panel, null, configurationIP);
                            var config = new PanelConfigurationViewModel(wrapper);
                            // Each panel is checked against the limit before it is added. A panel
                            // over the limit is skipped, but the loop goes on and keeps counting
                            // duplicates.
                            isPanelLimitExceeded = ValidateBrowseImportDoesNotExceedPanelLimit(config.Data.SerialNumber);

                            if (!isPanelLimitExceeded)
                            {
                                AddValidPanel(config);
                                SetPanelImportMessage();
                            }
                        }
                    }

                    if (isPanelLimitExceeded)
                    {
                        // The limit prompt is invoked on the UI thread through the dispatcher.
                        Application.Current.Dispatcher.Invoke(() => { _limitExceededPrompt?.Invoke(); });
                    }

                    ResetMessage();
                }

                // This check runs after both branches, and the return ends the whole method, so
                // files after an empty one are not loaded.
                if (buildingsContainer.Buildings.Length == 0)
                {
                    Error?.Invoke(this,
                        Resources.The_file_placeholder0_could_not_be_read.FormatCurrentCulture(file.FullPath));
                    return;
                }

                RaiseCommandChanged();
            }
        }
    }

    private void AddValidPanel(PanelConfigurationViewModel panelConfig)
    {
        // The candidate is compared with the existing panels, then added on the UI thread only if
        // validation passes.
        var importedPanel = new ImportedPanelViewModel(panelConfig, _existingPanels);


        if (ValidateImportedPanel(importedPanel))
        {
            Application.Current.Dispatcher.Invoke(() => { Panels.Add(importedPanel); });
        }
    }

    private bool ValidateImportedPanel(ImportedPanelViewModel importedPanel)
    {
        // The validator's verdict is taken first; a panel whose non-blank serial number matches a
        // pending panel is then rejected whatever that verdict was.
        bool validatedPanel = ImportedPanelValidator.Validate(importedPanel, Panels);

        foreach (var panel in Panels)
        {
            if (!string.IsNullOrWhiteSpace(importedPanel.SerialNumber.Value) &&
                panel.SerialNumber.Value == importedPanel.SerialNumber.Value)
            {
                //If duplicate, don't add
                return false;
            }
        }

        // From here on, status changes on this panel trigger PanelsStatusCheck.
        importedPanel.PanelStatusChange += PanelsStatusCheck;

        // Any status other than Normal or Warning on a panel that passed validation sets the
        // window-wide error flag; this method never clears it.
        bool panelIsProblematic = importedPanel.PanelStatus is not PanelStatus.Normal and not PanelStatus.Warning;
        if (panelIsProblematic && validatedPanel)
        {
            PanelImporterError = true;
        }

        return validatedPanel;
    }

    /// <summary>
    /// Example: with 4 existing panels, 6 to add and a limit of 10, 6 + 4 &gt;= 10 holds, so the
    /// prompt is shown and false is returned.
    /// </summary>
    private bool ValidateNetworkImportDoesNotExceedPanelLimit(int panelsToAdd)
    {
        if (panelsToAdd + _existingPanels.Count >= _panelLimit)
        {
            Application.Current.Dispatcher.Invoke(() => { _limitExceededPrompt?.Invoke(); });
            return false;
        }

        return true;
    }

    //Methods below are used in situations when we don't know how many panels we are going to import, so the prompt needs to be deferred during the import process.
    private bool ValidateBrowseImportDoesNotExceedPanelLimit(string serialNumber)
    {
        //Check to see if we are re-adding a panel.
        if (_existingPanels.Select(p => p.SerialNumber).Contains(serialNumber))
        {
            // A panel whose serial number matches an existing panel raises the duplicate count
            // before the limit test below.
            _totalDuplicatePanelCount++;
        }

        // True means the limit is exceeded. Example: 8 existing, 2 pending, 1 duplicate and a
        // limit of 10 give 10 + 1 - 1 = 10, which is not above 10, so the panel is allowed.
        if (GetPanelCount() + 1 - _totalDuplicatePanelCount > _panelLimit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs for each panel reported during a network fetch. The limit check uses CurrentPanel minus
    /// duplicates before this panel is counted. Once the check fails, the handler detaches itself,
    /// so later panels are ignored.
    /// </summary>
    private async void OnNetworkPanelImport(object? sender, NetworkPanelImportEventArgs e)
    {
        if (!ValidateNetworkImportDoesNotExceedPanelLimit(_currentPanel - _totalDuplicatePanelCount))
        {
            _feedback!.NetworkPanelImport -= OnNetworkPanelImport;

            return;
        }


        //Check to see if we are re-adding a panel.
        if (_existingPanels.Select(p => p.SerialNumber).Contains(e.PanelConfig?.GetStruct<PanelFlash.EthernetId>()?.Options?.NetBiosName))
        {
            // The NetBiosName from the panel's EthernetId options is compared with existing serial
            // numbers to detect a re-added panel.
            _totalDuplicatePanelCount++;
        }

        // Progress moves forward before the IP lookup, so CurrentPanel already includes this panel
        // at the next call's limit check.
        SetPanelImportMessage();

        //Get IP address from network.
        string? ipAddress =
            await PanelConfigurationExtensions.GetIPAddressFromNetworkAsync(_networkEditor!.NetworkNumber,
                e.PanelIndex);

        //Pause for the app to update.
        Thread.Sleep(50);

        // The wrapper combines the reported configuration, the user code entered in the network
        // dialog and the looked-up IP.
        AddValidPanel(new PanelConfigurationViewModel(new PanelConfigurationWrapper(e.PanelConfig,
            _networkEditor.UserCode, ipAddress)));
    }

    private void SetPanelImportMessage()
    {
        // TotalPanels is read from the network feedback only when nothing has set it yet; the file
        // import path sets it before calling this.
        if (TotalPanels == 0)
        {
            TotalPanels = _feedback!.TotalPanels;
        }

        CurrentPanel += 1;
        PanelImportMessage =
            Importing_placeholder0_of_placeholder1.FormatCurrentCulture(CurrentPanel, TotalPanels);
    }

    /// <summary>
    /// Existing plus pending panels; duplicates are not subtracted here.
    /// </summary>
    private int GetPanelCount() => _existingPanels.Count + Panels.Count;

    private void ResetMessage()
    {
        IsImporting = false;
        TotalPanels = 0;
        CurrentPanel = 0;

        PanelImportMessage = Resources.Retrieving_Panel_Configurations;
    }

    private void Cancel()
    {
        // Only Remove is called on each pending panel; the Panels collection itself is left as it
        // is.
        foreach (var panel in Panels)
        {
            panel.Remove();
        }
    }

    /// <summary>
    /// Revalidates the panel whose serial changed against the others, then sets the error flag if
    /// any panel is neither Normal nor Warning.
    /// </summary>
    private void PanelsStatusCheck(object? sender, string serialNumber)
    {
        // When several pending panels share the serial number, only the last match is revalidated;
        // when none matches, nothing changes.
        if (Panels.Select(p => p.SerialNumber.Value).Contains(serialNumber))
        {
            var panel = new ImportedPanelViewModel();
            foreach (var p in Panels.Where(p => p.SerialNumber.Value == serialNumber))
            {
                panel = p;
            }

            ImportedPanelValidator.Validate(panel, Panels);

            foreach (var p in Panels)
            {
                if (p.PanelStatus != PanelStatus.Warning && p.PanelStatus != PanelStatus.Normal)
                {
                    PanelImporterError = true;
                    return;
                }
            }

            // Cleared only when every pending panel is Normal or Warning.
            PanelImporterError = false;
        }
    }
}
