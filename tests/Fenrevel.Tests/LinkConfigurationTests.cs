using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Licensing.Cryptography;
using Fenrevel.RennoVex.StaticTypes;
using Xunit;

namespace Fenrevel.Tests;

/// <summary>
/// Job 21: config.xml of the IntelliView link, written, read back and polled.
/// </summary>
[Collection("IntelliView link data")]
public sealed class LinkConfigurationTests
{
    private static DataHolder Link(string user, params (string Address, string Ip, uint Port)[] panels) => new()
    {
        Config = { Name = "Site", UserName = LocalMachine.Encrypt(user, string.Empty), Password = LocalMachine.Encrypt("secret", string.Empty) },
        Items = panels.Select(p => new PanelMappingPair { Address = p.Address, IP = p.Ip, Port = p.Port, UserId = "1111", Name = "Panel " + p.Address }).ToList(),
    };

    [Fact]
    public async Task ConfigXmlIsWrittenReadBackAndPolled()
    {
        var updates = 0;
        var file = Path.Combine(ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath, "config.xml");
        using var writer = new ConfigurationXml();
        writer.Write(Link("user@site", ("1234", "127.0.0.1", 32000)));
        Assert.Contains("<panel ip=\"127.0.0.1\" address=\"1234\" userCode=\"1111\" name=\"Panel 1234\" port=\"32000\"",
            File.ReadAllText(file));

        using var reader = new ConfigurationXml(() => updates++);
        Assert.Equal("user@site", LocalMachine.Decrypt(reader.Data.Config.UserName, string.Empty));
        Assert.Equal(("1234", 32000u), (reader.Data.Items.Single().Address, reader.Data.Items.Single().Port));

        reader.PollFile();
        await Task.Delay(1100);
        writer.Write(Link("user@site", ("1234", "127.0.0.1", 32000), ("5678", "127.0.0.2", 32000)));
        await TestData.Until(() => updates != 0, "config.xml change noticed", 100);

        Assert.Equal(1, updates);
        Assert.Equal(2, reader.Data.Items.Count);
    }

    [Fact]
    public void DbChangedOnlyForWhatTheConnectionUses()
    {
        var old = Link("user@site", ("1234", "127.0.0.1", 32000));
        var renamed = Link("user@site", ("1234", "127.0.0.1", 32000));
        renamed.Config.Name = "Other";
        renamed.Items[0].Name = "Lobby";

        Assert.True(Link("user@site").DbChanged(null));
        Assert.False(renamed.DbChanged(old));
        Assert.Equal("Lobby", old.Items[0].Name);
        Assert.True(Link("other@site", ("1234", "127.0.0.1", 32000)).DbChanged(old));
        Assert.True(Link("user@site", ("1234", "127.0.0.1", 32001)).DbChanged(old));
        Assert.True(Link("user@site", ("1234", "127.0.0.1", 32000), ("5678", "127.0.0.2", 32000)).DbChanged(old));
    }
}
