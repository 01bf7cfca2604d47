/*
 * Backs the registration window in two modes. Online, LoadLicensesCommand fills Licenses from the
 * server. RegisterCommand then binds the selected license to the asset and customer, sets
 * HasChanged and raises Exit. Offline, CreateOfflineLicenseCommand writes a license request file
 * instead and exits with HasChanged still false. Registration reads HasChanged and SelectedLicense
 * after the window closes. The customer and asset name are prefilled from the existing license.
 */
using Fenrevel.Core.Files;
using Fenrevel.Licensing;
using Fenrevel.Licensing.Dto;
using Fenrevel.Localization;
using Fenrevel.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrevel.SoftwareLicensing.Registration;

internal sealed class RegistrationViewModel : BindableBase
{
    private readonly ILicenseServer _server;
    /// <summary>
    /// Each view model gets its own dialog service.
    /// </summary>
    private readonly ILicenseDialogService? _dialogService = new LicenseDialogService();
    private bool _isLoading;
    private string? _assetName;
    private string? _customer;
    private string? _error;
    private AvailableLicenseViewModel? _selectedLicense;

    public RegistrationViewModel(ILicenseServer server, ISoftwareLicense existingLicense, bool isRegisteringOffline = false)
    {
        _server = server;
        _customer = existingLicense.CustomerName;
        _assetName = existingLicense.AssetName.GetDefaultIfEmpty(Environment.MachineName);
        IsRegistered = existingLicense.IsValid;
        IsRegisteringOffline = isRegisteringOffline;

        // Changes to the license list make RegisterCommand re-check whether it can run. The
        // null-conditional matters because RegisterCommand is only assigned after this
        // subscription.
        Licenses.CollectionChanged += (_, _) => RegisterCommand?.RaiseCanExecuteChanged();
        Title = Registration.GetTitle(server.LicensedProduct);

        // Registration is only possible once at least one license has been loaded.
        RegisterCommand = new AsyncDelegateCommand(RegisterAsync, () => Licenses.Count > 0);
        CreateOfflineLicenseCommand = new DelegateCommand(CreateOfflineLicenseRequest);
        LoadLicensesCommand = new AsyncDelegateCommand(LoadAvailableLicensesAsync);
    }

    /// <summary>When the window should close.</summary>
    public event EventHandler? Exit;

    public ICommand LoadLicensesCommand { get; }

    public ICommand CreateOfflineLicenseCommand { get; }

    public AsyncDelegateCommand RegisterCommand { get; }

    public bool IsRegisteringOffline { get; }

    public bool IsRegistered { get; }

    public string Title { get; }

    public bool HasChanged { get; private set; }

    public ObservableCollection<AvailableLicenseViewModel> Licenses { get; } = [];

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public string? AssetName
    {
        get => _assetName;
        set => SetProperty(ref _assetName, value);
    }

    public string? Customer
    {
        get => _customer;
        set => SetProperty(ref _customer, value);
    }

    public string? Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    public AvailableLicenseViewModel? SelectedLicense
    {
        get => _selectedLicense;
        set => SetProperty(ref _selectedLicense, value);
    }

    private async Task RegisterAsync()
    {
        if (string.IsNullOrWhiteSpace(AssetName) ||
            string.IsNullOrWhiteSpace(Customer) ||
            SelectedLicense is null)
        {
            Error = Resources.Enter_all_required_fields_and_select_a_license_to_register;
            return;
        }

        var version = Assembly.GetEntryAssembly()?.GetName().Version!.ToString();
        IsLoading = true;
        // SelectedLicense.Id is the license GUID in "D" format, as built by
        // AvailableLicenseViewModel.
        var result = await _server.RegisterAsync(AssetName, SelectedLicense.Id, Customer, version);
        IsLoading = false;

        switch (result)
        {
            case CommunicationResult.Success:
                HasChanged = true;
                Exit?.Invoke(this, EventArgs.Empty);
                break;
            case CommunicationResult.Uninitialized:
                Error = Resources.Unable_to_connect_to_FenrevelLink;
                break;
            case CommunicationResult.Failure:
                // Any failure reported by the bind is shown to the user as an unsupported product
                // version.
                Error = Resources.Selected_license_does_not_support_this_version_of_the_product;
                break;
        }
    }

    private void CreateOfflineLicenseRequest()
    {
        if (string.IsNullOrWhiteSpace(AssetName) ||
            string.IsNullOrWhiteSpace(Customer))
        {
            Error = Resources.Enter_all_required_fields;
            return;
        }

        var version = Assembly.GetEntryAssembly()?.GetName().Version!.ToString();
        var file = _dialogService!.GetLicenseRequestFile($"{Customer}_{AssetName}_{Title}_{version}");
        if (file is not null)
        {
            // Assigning FullText writes the request into the chosen file. The window only closes
            // once a file was chosen; cancelling the save dialog leaves it open.
            file.FullText = SoftwareLicense.CreateOfflineLicenseRequest(_server.LicensedProduct, AssetName, Customer, version);
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }

    private async Task LoadAvailableLicensesAsync()
    {
        var response = await _server.RequestAvailableLicensesAsync();

        // The list is cleared first so that loading again replaces the list instead of duplicating
        // it.
        Licenses.Clear();

        // Sorting descending on the bool puts the license bound to this asset first. The rest
        // follow by SKU name, so previous "Pro" comes before "Basic" and "Pro".
        Licenses.AddRange(response.Select(l => new AvailableLicenseViewModel(l, SoftwareLicense.AssetId))
            .OrderByDescending(l => l.IsPreviousLicense)
            .ThenBy(l => l.Model));

        // The previously bound license is preselected when it is in the list; otherwise nothing is
        // selected.
        SelectedLicense = Licenses.FirstOrDefault(l => l.IsPreviousLicense);
    }
}
