/*
 * Holds one set of Ethernet settings: a fixed-width NetBIOS name, primary and alternate IP
 * address, gateway and subnet mask, two DNS server addresses and a flags word. Addresses are kept
 * as uint and converted to and from IPAddress on each property access through ToIPAddress and
 * ToUInt, so the serialized form is exactly those uint values. Serialize and Deserialize walk the
 * same field order, with the flags as a ushort between the primary subnet mask and the alternate
 * address.
 */
using System.Net;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class EthernetOptions : IFlashSerializable
{
    public static readonly int NetBiosNameLength = 17;

    /// <summary>
    /// These are the padding characters stripped from both ends of the stored name when it is read.
    /// </summary>
    private static readonly char[] _trimChars = new[] { '\0', ' ' };

    private string _netBiosName;
    private uint _localIpAddress;
    private uint _defaultGateway;
    private uint _subnetMask;
    private EthernetConfigurationFlags _flags;
    private uint _alternateIPAddress;
    private uint _alternateDefaultGateway;
    private uint _alternateSubnetMask;
    private uint _preferredDnsServerAddress;
    private uint _alternateDnsServerAddress;

    public string NetBiosName
    {
        // Returns the name with NUL and space padding trimmed from both ends. The setter stores
        // the value unchanged, so Serialize writes what was set, not the trimmed form.
        get => _netBiosName.Trim(_trimChars);
        set => _netBiosName = value;
    }

    public IPAddress LocalIpAddress
    {
        get => _localIpAddress.ToIPAddress();
        set => _localIpAddress = value.ToUInt();
    }

    public IPAddress DefaultGateway
    {
        get => _defaultGateway.ToIPAddress();
        set => _defaultGateway = value.ToUInt();
    }

    public IPAddress SubnetMask
    {
        get => _subnetMask.ToIPAddress();
        set => _subnetMask = value.ToUInt();
    }

    public EthernetConfigurationFlags Flags
    {
        get => _flags;
        set => _flags = value;
    }

    public IPAddress AlternateIPAddress
    {
        get => _alternateIPAddress.ToIPAddress();
        set => _alternateIPAddress = value.ToUInt();
    }

    public IPAddress AlternateDefaultGateway
    {
        get => _alternateDefaultGateway.ToIPAddress();
        set => _alternateDefaultGateway = value.ToUInt();
    }

    public IPAddress AlternateSubnetMask
    {
        get => _alternateSubnetMask.ToIPAddress();
        set => _alternateSubnetMask = value.ToUInt();
    }

    public IPAddress PreferredDnsServerAddress
    {
        get => _preferredDnsServerAddress.ToIPAddress();
        set => _preferredDnsServerAddress = value.ToUInt();
    }

    public IPAddress AlternateDnsServerAddress
    {
        get => _alternateDnsServerAddress.ToIPAddress();
        set => _alternateDnsServerAddress = value.ToUInt();
    }

    public void Serialize(Stream stream)
    {
        // The name is given the fixed width NetBiosNameLength (17) whatever its actual length; the
        // remaining fields follow as 32-bit values except the flags.
        Structure.SerializeString(stream, _netBiosName, NetBiosNameLength);
        Structure.SerializeInt(stream, _localIpAddress, typeof(uint));
        Structure.SerializeInt(stream, _defaultGateway, typeof(uint));
        Structure.SerializeInt(stream, _subnetMask, typeof(uint));
        // Flags are narrowed to 16 bits here and read back as ushort in Deserialize.
        Structure.SerializeInt(stream, _flags, typeof(ushort));
        Structure.SerializeInt(stream, _alternateIPAddress, typeof(uint));
        Structure.SerializeInt(stream, _alternateDefaultGateway, typeof(uint));
        Structure.SerializeInt(stream, _alternateSubnetMask, typeof(uint));
        Structure.SerializeInt(stream, _preferredDnsServerAddress, typeof(uint));
        Structure.SerializeInt(stream, _alternateDnsServerAddress, typeof(uint));
    }

    public void Deserialize(Stream stream)
    {
        // Reads the padded name as stored; trimming happens only in the NetBiosName getter.
        _netBiosName = Structure.DeserializeString(stream, NetBiosNameLength);
        _localIpAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _defaultGateway = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _subnetMask = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _flags = Structure.DeserializeInt<EthernetConfigurationFlags>(stream, typeof(ushort));
        _alternateIPAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _alternateDefaultGateway = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _alternateSubnetMask = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _preferredDnsServerAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _alternateDnsServerAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
