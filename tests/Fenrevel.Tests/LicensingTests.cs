using System.Net;
using System.Net.Sockets;
using Fenrevel.Licensing;
using Fenrevel.RennoVex.Core.Licensing;
using Fenrevel.SoftwareLicensing.Registration;
using Fenrevel.Stubs;
using Xunit;

using static Fenrevel.Tests.TestData;

namespace Fenrevel.Tests;

public class LicensingTests
{
    private static void WithHost(string address, Action run)
    {
        Environment.SetEnvironmentVariable(Client.HostSetting, address);
        try { run(); }
        finally { Environment.SetEnvironmentVariable(Client.HostSetting, null); }
    }

    [Fact]
    public void TheRefusingLicenseServerLeavesNoLicenseAndNoConnectionCount()
    {
        using var stub = new LicensingServer(FreePort());
        WithHost(stub.Address, () =>
        {
            using var server = new LicenseServer(LicensedProducts.IntelliViewLink);
            var updates = 0;
            server.LicenseUpdated += (_, _) => updates++;

            var license = server.RequestLicense();

            Assert.False(license.HasLicense);
            Assert.Equal(1, updates);
            Assert.Equal(CommunicationResult.Failure, server.SignInAsync("user", "password").Result);
            Assert.Empty(server.RequestAvailableLicensesAsync().Result!);
            Assert.Equal(CommunicationResult.Failure, server.RegisterAsync("asset", Guid.NewGuid().ToString(), "customer", "1.0").Result);
            Assert.False(server.ValidateOffline("any-code"));

            using var count = new TrackedConnectionCount<IntelliViewLinkFeatures>(server, IntelliViewLinkFeatures.Connection);
            var changes = 0;
            count.CountChanged += (_, _) => changes++;
            server.RequestLicense();
            Assert.Equal(0, count.Count);
            Assert.Equal(0, changes);
        });
    }

    [Fact]
    public void AnUnreachableLicenseServerIsNotARefusal()
    {
        WithHost($"http://127.0.0.1:{FreePort()}/", () =>
        {
            using var server = new LicenseServer(LicensedProducts.IntelliViewLink);

            Assert.Equal(CommunicationResult.Uninitialized, server.SignInAsync("user", "password").Result);
            Assert.False(server.RequestLicense().HasLicense);
        });
    }
}
