using Fenrevel.Core.App;
using Fenrevel.Link.Core;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf.ViewModels;
using Xunit;

namespace Fenrevel.Tests;

/// <summary>
/// The WPF-free logic under the configuration app: component order and the field view-models' validation.
/// </summary>
public class WpfTests
{
    private sealed class Host;

    private sealed class First(Host host) : IAppComponent
    {
        public static List<string> Log { get; } = new();
        public Host Host { get; } = host;
        public bool Ready { get; private set; }
        void IAppComponent.Initialize() { Ready = true; Log.Add(nameof(First)); }
    }

    private sealed class Second(Host host, First first) : IAppComponent
    {
        public bool SawFirstReady { get; } = first.Ready;
        void IAppComponent.Initialize() => First.Log.Add(nameof(Second));
    }

    [Fact]
    public void ComponentsAreBuiltFromEarlierOnesInOrderAndALaterDependencyIsRefused()
    {
        First.Log.Clear();
        var host = new Host();
        var components = new AppComponents(host);
        Assert.Throws<InvalidOperationException>(() => components.Add<Second>());
        var first = components.Add<First>();
        var second = components.Add<Second>();

        Assert.Same(host, first.Host);
        Assert.True(second.SawFirstReady);
        Assert.Equal(new[] { nameof(First), nameof(Second) }, First.Log);
    }

    [Theory]
    [InlineData("192.168.1.20", true)]
    [InlineData("", false)]
    [InlineData("0.0.0.0", false)]
    [InlineData("not an address", false)]
    [InlineData("10.0.0.5", false)]
    public void IPAddressIsValidatedAndDuplicatesRefused(string value, bool valid)
    {
        var ip = new IPAddressViewModel(value, () => new[] { "10.0.0.5" });
        Assert.Equal(valid, ip.Validate());
        Assert.Equal(valid, ip.ValidationErrors.Count == 0);
    }

    [Fact]
    public void SerialNumberIsUpperCasedAndMustNameAPanelNotYetInUse()
    {
        var serial = new PanelSerialNumberViewModel("afc1001234567", () => new[] { "IPA1001234567" }, null);
        Assert.True(serial.Validate());
        Assert.Equal("AFC1001234567", serial.Value);

        Assert.False(new PanelSerialNumberViewModel("IPA1001234567", () => new[] { "IPA1001234567" }, null).Validate());
        Assert.False(new PanelSerialNumberViewModel("XYZ1001234567").Validate());
    }

    [Fact]
    public void UserCodePasswordsAndEmailFollowTheirRules()
    {
        Assert.False(new PanelUserCodeViewModel(null).Validate());
        Assert.True(new PanelUserCodeViewModel("1234").Validate());
        Assert.False(new PasswordViewModel("short").Validate());
        Assert.True(new PasswordViewModel("longenough").Validate());
        Assert.True(new PanelConfigurationBackupPasswordViewModel(string.Empty).Validate());
        Assert.False(new PanelConfigurationBackupPasswordViewModel("1234567").Validate());

        var email = new EmailAddressViewModel("  user@example.com ");
        Assert.True(email.Validate());
        Assert.Equal("user@example.com", email.Value);
        Assert.False(new EmailAddressViewModel("user@").Validate());
    }

    [Fact]
    public void NumbersAreClampedAndChangesCommittedOnlyWhenAllAreValid()
    {
        var port = new PortNumberViewModel(70000);
        Assert.Equal(65535, port.Value);
        port.Value = -5;
        Assert.Equal(0, port.Value);
        Assert.Equal(1, new PanelNetworkNumberViewModel(0).Value);

        var name = new NameViewModel("Link", null);
        var password = new PasswordViewModel("longenough");
        name.Value = " Lobby ";
        password.Value = "short";
        Assert.True(name.HasChanges);
        Assert.NotNull(new IPropertyViewModel[] { name, password }.CommitIfAllValid());
        Assert.Equal("Link", name.CurrentValue);

        password.Value = "longer password";
        Assert.Null(new IPropertyViewModel[] { name, password }.CommitIfAllValid());
        Assert.Equal("Lobby", name.CurrentValue);
        Assert.False(name.HasChanges);
    }

    [Fact]
    public void ServiceTroublesReachTheirDevicesAndTheTrayErrorState()
    {
        using IAppMessaging messaging = new AppMessaging();
        var hasErrors = new List<bool>();
        messaging.OnDeviceErrorUpdated(hasErrors.Add);
        var link = new LinkViewModel("Link", null, null, null, null);
        var errors = new ErrorCache(messaging, address => address == link.Id ? link : null);

        errors.Merge(new[]
        {
            new DeviceStatus("1", "cloudTrouble", true, "Cloud not reached"),
            new DeviceStatus("7", "connectionTrouble", true, "No panel 7"),
            new DeviceStatus("1", "alternateHostname", false, "link-host"),
        });
        Assert.Equal("Cloud not reached", Assert.Single(link.Errors).Message);
        Assert.Equal("link-host", link.Hostname);

        errors.Merge(new[] { new DeviceStatus("1", "alternateHostname", false, string.Empty) });
        Assert.Empty(link.Errors);
        Assert.Null(link.Hostname);
        Assert.Equal(new[] { true, false }, hasErrors);
    }
}
