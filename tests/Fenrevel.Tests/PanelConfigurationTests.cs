using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Xunit;

namespace Fenrevel.Tests;

/// <summary>A small panel database built the way a panel's flash reads: every record from its own bytes.</summary>
internal static class PanelFixture
{
    public const string UserName = "Tech";
    public const string UserCode = "1234";

    public static T Record<T>(FlashDataType type) where T : IFlashRecord, new()
    {
        var bytes = new byte[70000];
        BitConverter.GetBytes((ushort)type).CopyTo(bytes, 0);
        var record = new T();
        record.Deserialize(new MemoryStream(bytes));
        return record;
    }

    public static PanelConfiguration Panel(string applicationName = "IP4000 V2.10")
    {
        var software = Record<SoftwareAndVersion>(FlashDataType.SoftwareAndVersion);
        software.ApplicationName = applicationName;
        var options = Record<SystemOptions>(FlashDataType.SystemOptions);
        options.PanelName = "Lab panel";
        options.PanelId = 1;
        var ethernet = Record<EthernetId>(FlashDataType.Ethernet);
        ethernet.PcConnectionPort = 32000;
        var zones = Record<Zone>(FlashDataType.Zone);
        zones.ZoneData[0].Name = "Lobby";
        zones.ZoneData[1].Name = "Stairs";
        var users = Record<UserProfiles>(FlashDataType.UserProfile);
        users.Profiles[0].Username = UserName;
        users.Profiles[0].UserCode = UserCode;
        users.Profiles[0].AccessFlags = UserProfileAccessFlags.PcConnect | UserProfileAccessFlags.DataTransfer;
        return new PanelConfiguration(new IFlashRecord[] { software, options, ethernet, zones, users });
    }

    public static byte[] Write(PanelConfiguration panel, string password = null)
    {
        using var stream = new MemoryStream();
        new PanelConfigurationFileWriter().WriteToStream(stream, new PanelConfigurationFile { panel }, password);
        return stream.ToArray();
    }

    public static PanelConfigurationFile Read(byte[] data, string password = null) =>
        new PanelConfigurationFileReader().ReadFromStream(new MemoryStream(data), password);
}

public class PanelConfigurationTests
{
    internal static readonly byte[] Blob = { 12, 0, 0, 0, 200, 0, 6, 0, 0, 0, 1, 2, 3, 4, 5, 6 };

    [Fact]
    public void WrittenConfigurationReadsBackEqual()
    {
        var panel = PanelFixture.Panel();
        var bytes = PanelFixture.Write(panel);
        var path = Path.Combine(TestData.Root, "roundtrip.Fenrevel_cfg");
        new PanelConfigurationFileWriter().WriteToFileSystemFile(path, new PanelConfigurationFile { panel });

        var read = new PanelConfigurationFileReader().ReadFromFileSystemFile(path);

        var back = Assert.Single(read);
        Assert.Equal(bytes, PanelFixture.Write(back));
        Assert.True(back.IsGen2);
        Assert.Equal("Lobby", back.GetStruct<Zone>().ZoneData[0].Name);
        Assert.Equal(PanelFixture.UserCode, back.GetStruct<UserProfiles>().Profiles[0].UserCode);
    }

    [Fact]
    public void PasswordWrittenConfigurationNeedsThePassword()
    {
        var panel = PanelFixture.Panel();
        panel.Blob = PanelConfigurationTests.Blob;
        var plain = PanelFixture.Write(panel);
        var encrypted = PanelFixture.Write(panel, "secret");
        Assert.NotEqual(plain, encrypted);

        var unlocked = Assert.Single(PanelFixture.Read(encrypted, "secret"));
        Assert.Equal(plain, PanelFixture.Write(unlocked));

        var locked = Assert.Single(PanelFixture.Read(encrypted)).Structures;
        var data = Assert.IsType<EncryptedData>(Assert.Single(locked));
        Assert.Equal("IP4000", data.MetaData.Model);

        var wrong = Assert.Single(PanelFixture.Read(encrypted, "wrong")).Structures;
        Assert.IsType<EncryptedData>(Assert.Single(wrong));

        // data shorter than one block is encrypted to a single block and decrypts back
        var engine = new EncryptionEngine("secret");
        var iv = new byte[16];
        Assert.Equal(new byte[] { 1, 2, 3 }, engine.Decrypt(engine.Encrypt(new byte[] { 1, 2, 3 }, iv), iv));
    }

    [Fact]
    public void Gen1ModelIsWrittenDownAndReadUp()
    {
        // with an SLC loop whose point slots are still unfilled (address 0)
        var loop = PanelFixture.Record<SlcLoop>(FlashDataType.SlcLoop);
        var gen1 = new PanelConfiguration(PanelFixture.Panel("PFC6075 V1.40").Structures.Append(loop));
        Assert.False(gen1.IsGen2);
        var bytes = PanelFixture.Write(gen1);
        Assert.NotEqual(PanelFixture.Write(PanelFixture.Panel()).Length, bytes.Length);

        var back = Assert.Single(PanelFixture.Read(bytes));

        Assert.Equal("Lab panel", back.GetStruct<SystemOptions>().PanelName);
        Assert.Equal(new[] { "Lobby", "Stairs" }, back.GetStruct<Zone>().ZoneData.Take(2).Select(z => z.Name));
        Assert.Single(back.Structures.OfType<SlcLoop>());
        Assert.Equal(bytes, PanelFixture.Write(back));
    }

    [Fact]
    public void RecordsNotStartingWithSoftwareAndVersionAreKeptAsTheBlob()
    {
        var bytes = PanelFixture.Write(PanelFixture.Panel()).Concat(Blob).ToArray();

        var back = Assert.Single(PanelFixture.Read(bytes));

        Assert.Equal(Blob, back.Blob);
        Assert.Equal(bytes, PanelFixture.Write(back));
    }
}
