/*
 * Settings for one IP reporting target: receiver identifiers, a static address or DHCP name, a UDP
 * port, a supervision interval, an encryption key and several enum settings. Serialize writes the
 * strings at fixed lengths and the numbers at fixed widths in one order, and Deserialize reads
 * them back in exactly that order. The layout has no field markers, so reordering or resizing any
 * field shifts every field after it. The static IP is held as a uint and exposed as an IPAddress.
 */
using System.IO;
using System.Net;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class IPDialerTarget : IFlashSerializable
{
    /// <summary>
    /// Fixed string lengths passed to both SerializeString and DeserializeString; if the two sides
    /// used different values, every later field would be read from the wrong position.
    /// </summary>
    private const int IPReceiverNumberLength = 7;
    private const int IPDialerAccountPrefixLength = 7;
    private const int IPDialerAccountIdLength = 11;
    private const int EncryptionKeyLength = 65;
    private const int IPReceiverNameLength = 41;

    private string _receiverNumber;
    private string _accountPrefix;
    private string _reportingAccountId;
    /// <summary>
    /// Kept in the form Serialize writes, a uint passed with uint width; the property converts it
    /// on each access.
    /// </summary>
    private uint _receiverStaticIP;
    private string _receiverDhcpName;
    private ushort _udpPortNumber;
    private ushort _supervisionInterval;
    private string _encryptionKey;
    private IPDialerTargetProtocol _targetProtocol;
    private IPDialerTargetFormat _targetFormat;
    private IPDialerTargetEncryption _targetEncryption;
    private IPDialerTargetDeliveryFlags _targetDeliveryFlags;
    private IPDialerTargetFlags _targetFlags;

    public string ReceiverNumber
    {
        get => _receiverNumber;
        set => _receiverNumber = value;
    }

    public string AccountPrefix
    {
        get => _accountPrefix;
        set => _accountPrefix = value;
    }

    public string ReportingAccountId
    {
        get => _reportingAccountId;
        set => _reportingAccountId = value;
    }

    /// <summary>
    /// Converted through ToIPAddress and ToUInt on every get and set, so the returned IPAddress is
    /// derived from the stored uint, not stored itself.
    /// </summary>
    public IPAddress ReceiverStaticIP
    {
        get => _receiverStaticIP.ToIPAddress();
        set => _receiverStaticIP = value.ToUInt();
    }

    public string ReceiverDhcpName
    {
        get => _receiverDhcpName;
        set => _receiverDhcpName = value;
    }

    public ushort UdpPortNumber
    {
        get => _udpPortNumber;
        set => _udpPortNumber = value;
    }


    /// <summary>
    /// Stored and written with ushort width, so the value is limited to 0..65535.
    /// </summary>
    public ushort SupervisionInterval
    {
        get => _supervisionInterval;
        set => _supervisionInterval = value;
    }

    public string EncryptionKey
    {
        get => _encryptionKey;
        set => _encryptionKey = value;
    }

    public IPDialerTargetProtocol TargetProtocol
    {
        get => _targetProtocol;
        set => _targetProtocol = value;
    }

    public IPDialerTargetFormat TargetFormat
    {
        get => _targetFormat;
        set => _targetFormat = value;
    }

    public IPDialerTargetEncryption TargetEncryption
    {
        get => _targetEncryption;
        set => _targetEncryption = value;
    }

    public IPDialerTargetDeliveryFlags TargetDeliveryFlags
    {
        get => _targetDeliveryFlags;
        set => _targetDeliveryFlags = value;
    }

    public IPDialerTargetFlags TargetFlags
    {
        get => _targetFlags;
        set => _targetFlags = value;
    }

    public void Serialize(Stream stream)
    {
        Structure.SerializeString(stream, _receiverNumber, IPReceiverNumberLength);
        Structure.SerializeString(stream, _accountPrefix, IPDialerAccountPrefixLength);
        Structure.SerializeString(stream, _reportingAccountId, IPDialerAccountIdLength);
        // The address is written as its raw uint, between the account id and the DHCP name.
        Structure.SerializeInt(stream, _receiverStaticIP, typeof(uint));
        Structure.SerializeString(stream, _receiverDhcpName, IPReceiverNameLength);
        Structure.SerializeInt(stream, _udpPortNumber, typeof(ushort));
        Structure.SerializeInt(stream, _supervisionInterval, typeof(ushort));
        Structure.SerializeString(stream, _encryptionKey, EncryptionKeyLength);
        Structure.SerializeInt(stream, _targetProtocol, typeof(byte));
        Structure.SerializeInt(stream, _targetFormat, typeof(byte));
        Structure.SerializeInt(stream, _targetEncryption, typeof(byte));
        // Delivery flags are the only enum passed with ushort width; protocol, format, encryption
        // and flags are byte width, and Deserialize uses the same width for each.
        Structure.SerializeInt(stream, _targetDeliveryFlags, typeof(ushort));
        Structure.SerializeInt(stream, _targetFlags, typeof(byte));
    }

    public void Deserialize(Stream stream)
    {
        // Each read mirrors the matching write in Serialize, so a change on one side has to be
        // made on the other.
        _receiverNumber = Structure.DeserializeString(stream, IPReceiverNumberLength);
        _accountPrefix = Structure.DeserializeString(stream, IPDialerAccountPrefixLength);
        _reportingAccountId = Structure.DeserializeString(stream, IPDialerAccountIdLength);
        _receiverStaticIP = Structure.DeserializeInt<uint>(stream, typeof(uint));
        _receiverDhcpName = Structure.DeserializeString(stream, IPReceiverNameLength);
        _udpPortNumber = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _supervisionInterval = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _encryptionKey = Structure.DeserializeString(stream, EncryptionKeyLength);
        _targetProtocol =
            Structure.DeserializeInt<IPDialerTargetProtocol>(
                stream, typeof(byte));
        _targetFormat =
            Structure.DeserializeInt<IPDialerTargetFormat>(stream, typeof(byte));
        _targetEncryption =
            Structure.DeserializeInt<IPDialerTargetEncryption>(
                stream, typeof(byte));
        _targetDeliveryFlags =
            Structure.DeserializeInt<IPDialerTargetDeliveryFlags>(
                stream, typeof(ushort));
        _targetFlags =
            Structure.DeserializeInt<IPDialerTargetFlags>(stream, typeof(byte));
    }

    public void Init()
    {
        // Only InitFields is called, since this type has no arrays to allocate.
        Structure.InitFields(this);
    }
}
