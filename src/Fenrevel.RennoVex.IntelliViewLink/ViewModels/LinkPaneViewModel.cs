/*
 * Holds the link tree shown in the pane: one root LinkTreeViewModel for the link, with a child
 * node per panel, rebuilt from DeviceViewModelCache whenever devices are added. Additions,
 * removals and property changes of subscribed devices push the link and panels into ILinkSettings
 * through Update, so the settings follow the tree. On a save request it saves every device and
 * validates it. It then either shows the errors in a dialog or stores the password, writes
 * settings if they differ from the file, and reports success. Selecting a device publishes it as
 * the properties host.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.ViewModels;
using Fenrevel.RennoVex.Core;
using Fenrevel.RennoVex.IntelliViewLink.Xml;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

internal sealed class LinkPaneViewModel : ItemObservableCollection<LinkTreeViewModel>, IPropertiesPublisher
{
    private readonly ILinkSettings _settings;
    private readonly IAppMessaging _messaging;
    private readonly DeviceViewModelCache _devices;
    private DeviceViewModel? _current;

    public LinkPaneViewModel(ILinkSettings settings, IAppMessaging messaging, DeviceViewModelCache devices)
    {
        _settings = settings;
        _messaging = messaging;
        _devices = devices;

        _messaging.OnSaveRequested(Save);
        _devices.Added += OnDevicesAdded;
        _devices.Removed += OnDevicesRemoved;
    }

    public event EventHandler<IPropertiesHost>? PublishProperties;

    public DeviceViewModel? Current
    {
        get => _current;

        set
        {
            if (SetProperty(ref _current, value))
            {
                PublishProperties?.Invoke(this, Current);
            }
        }
    }

    public void OnPropertiesPublished(IPropertiesHost properties)
    {
    }

    private void Save()
    {
        var link = GetLink();
        var panels = GetPanels(link).ToList();

        // Saves the panels and the link first, then refreshes settings from them, so validation
        // and the file comparison see the same state.
        panels.Cast<DeviceViewModel>().Concat(link).ForEach(d => d.Save());
        Update();

        var validatables = panels.Cast<IValidatable>().Concat(link).ToList();
        // If any item is invalid, the dialog lists errors from all items and the method returns
        // without SaveResponse, leaving the file untouched.
        if (ValidateConfiguration(validatables) == false)
        {
            new ValidationErrorsWindow(new(validatables.SelectMany(v => v.ValidationErrors))).ShowDialog();
            return;
        }

        link.SetValidPassword();

        // Writes only when the in-memory XML differs from the file's, so an unchanged
        // configuration is not rewritten.
        if (new ConfigurationXmlComparer(_settings.GetCurrentXml, GetFileSystemXml).ContentsEqual() == false)
        {
            _settings.Write();
        }

        _messaging.SaveResponse(true);
    }

    private void Reload()
    {
        // The root node wraps the cache's first root device; its children are that device's own
        // children sorted by DisplayName.
        var link = new LinkTreeViewModel(_devices.RootDevices.FirstOrDefault()!);
        var devices = link.Devices;
        var linkDevices = _devices.RootDevices.FirstOrDefault()?.Devices
            .OrderBy(d => d.DisplayName)
            .Select(d => new LinkTreeViewModel(d));

        devices.AddRange(linkDevices);

        Reinitialize(link.ToEnumerable());
        link.Device.IsExpanded = true;
        PanelIPAddressesProvider.Instance.SetRoot(link);
    }

    private void DevicePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        var device = (DeviceViewModel)sender!;

        if (e.PropertyName == nameof(DeviceViewModel.IsSelected) && device.IsSelected)
        {
            Current = device;
        }

        Update();
    }

    private void OnDevicesAdded(object? sender, IEnumerable<DeviceViewModel> newDevices)
    {
        var devices = newDevices.ToList();

        // Only new devices that are also root devices get expanded.
        devices.Intersect(_devices.RootDevices).ForEach(d => d.IsExpanded = true);
        devices.ForEach(d => d.PropertyChanged += DevicePropertyChanged);
        Reload();
        Update();
    }

    private void OnDevicesRemoved(object? sender, IEnumerable<DeviceViewModel> devices)
    {
        var model = devices.ToList();

        model.ForEach(d => d.PropertyChanged -= DevicePropertyChanged);
        model.ForEach(RemoveFromTree);

        // Drops the selection when the selected device is no longer in the cache.
        if (_devices.Contains(Current) == false)
        {
            Current = null;
        }

        Update();
    }

    private void RemoveFromTree(DeviceViewModel device)
    {
        var root = this.FirstOrDefault();
        var node = root?.Devices.FirstOrDefault(d => d.Device == device);
        root?.Devices.Remove(node!);
    }

    private void Update()
    {
        var link = GetLink();
        _settings.Update(link.AsLink(), GetPanels(link).Select(p => p.AsPanel()));
    }

    private static bool ValidateConfiguration(ICollection<IValidatable> validatables)
    {
        validatables.ForEach(v => v.Validate());
        return validatables.All(v => v.IsValid);
    }

    /// <summary>
    /// Yields null when the pane is empty or the root node's device is not an
    /// IntelliViewLinkViewModel.
    /// </summary>
    private IntelliViewLinkViewModel? GetLink() => this.FirstOrDefault()?.Cast<LinkTreeViewModel>().Device as IntelliViewLinkViewModel;
    private static IEnumerable<PanelViewModel>? GetPanels(IntelliViewLinkViewModel link) => link?.Devices.Cast<PanelViewModel>();

    private static string GetFileSystemXml()
    {
        var dataHolder = new ConfigurationXml().Data;
        // Decrypts the stored user name and passwords before serializing, so the comparison in
        // Save works on decrypted values.
        dataHolder.Config.UserName = LocalEncryption.Decrypt(dataHolder.Config.UserName);
        dataHolder.Config.Password = LocalEncryption.Decrypt(dataHolder.Config.Password);
        dataHolder.Config.PanelDatabasePassword = LocalEncryption.Decrypt(dataHolder.Config.PanelDatabasePassword);

        return DataSerializer.SerializeXml<DataHolder>(dataHolder);
    }
}
