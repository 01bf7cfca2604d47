/*
 * Holds the settings for one IP reporting target: receiver and account strings, the receiver
 * address, a UDP port, a supervision interval, key text and several enum options. Serialize and
 * Deserialize handle these twelve fields in one fixed order. Each string gets a fixed length and
 * each number a fixed width, so the two methods must be edited together. The receiver address is
 * kept as a 32-bit integer and turned into an IPAddress only at the property.
 */
using System.IO;
using System.Net;

namespace Fenrevel.Panels.Configuration.PanelFlash
{

    public sealed class IPDialerTarget : IFlashSerializable
    {
        #region Constant Variables
        /// <summary>
        /// Fixed lengths for the string calls; each string uses the same constant on write and
        /// read, so both sides stay aligned.
        /// </summary>
        public static readonly int IPReceiverNumberLength = 7;
        public static readonly int IPDialerAccountPrefixLength = 7;
        public static readonly int IPDialerAccountIdLength = 11;
        /// <summary>
        /// The key field has the largest fixed length of the four strings, 65.
        /// </summary>
        public static readonly int EncryptionKeyLength = 65;
        #endregion

        #region Private Instance Variables
        private string _receiverNumber;
        private string _accountPrefix;
        private string _reportingAccountId;
        /// <summary>
        /// This is the raw uint that goes to the stream; the IPAddress form exists only in the
        /// property.
        /// </summary>
        private uint _receiverStaticIP;
        private ushort _udpPortNumber;
        private ushort _supervisionInterval;
        private string _encryptionKey;
        private IPDialerTargetProtocol _targetProtocol;
        private IPDialerTargetFormat _targetFormat;
        private IPDialerTargetEncryption _targetEncryption;
        private IPDialerTargetDeliveryFlags _targetDeliveryFlags;
        private IPDialerTargetFlags _targetFlags;
        #endregion

        #region Public Variables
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
        public IPAddress ReceiverStaticIP
        {
            // The value is converted on every get and set through the ToIPAddress and ToUInt
            // extensions, so callers never handle the stored integer.
            get => _receiverStaticIP.ToIPAddress();
            set => _receiverStaticIP = value.ToUInt();
        }
        public ushort UdpPortNumber
        {
            get => _udpPortNumber;
            set => _udpPortNumber = value;
        }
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
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _receiverNumber, IPReceiverNumberLength);
            Structure.SerializeString(stream, _accountPrefix, IPDialerAccountPrefixLength);
            Structure.SerializeString(stream, _reportingAccountId, IPDialerAccountIdLength);
            // The numeric part of the layout is the address at 4 bytes, the port at 2 and the
            // interval at 2, then, after the key, three option bytes, the 2-byte delivery flags
            // and the 1-byte flags, 14 bytes in all.
            Structure.SerializeInt(stream, _receiverStaticIP, typeof(uint));
            Structure.SerializeInt(stream, _udpPortNumber, typeof(ushort));
            Structure.SerializeInt(stream, _supervisionInterval, typeof(ushort));
            Structure.SerializeString(stream, _encryptionKey, EncryptionKeyLength);
            Structure.SerializeInt(stream, _targetProtocol, typeof(byte));
            Structure.SerializeInt(stream, _targetFormat, typeof(byte));
            Structure.SerializeInt(stream, _targetEncryption, typeof(byte));
            // The delivery flags are the only enum here with a two-byte width, so values up to
            // 65535 survive the round trip.
            Structure.SerializeInt(stream, _targetDeliveryFlags, typeof(ushort));
            Structure.SerializeInt(stream, _targetFlags, typeof(byte));
        }

        public void Deserialize(Stream stream)
        {
            _receiverNumber = Structure.DeserializeString(stream, IPReceiverNumberLength);
            _accountPrefix = Structure.DeserializeString(stream, IPDialerAccountPrefixLength);
            _reportingAccountId = Structure.DeserializeString(stream, IPDialerAccountIdLength);
            _receiverStaticIP = Structure.DeserializeInt<uint>(stream, typeof(uint));
            _udpPortNumber = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _supervisionInterval = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            // The key is read at its fixed length after the two ushorts, in the same position the
            // write puts it.
            _encryptionKey = Structure.DeserializeString(stream, EncryptionKeyLength);
            _targetProtocol = Structure.DeserializeInt<IPDialerTargetProtocol>(stream, typeof(byte));
            _targetFormat = Structure.DeserializeInt<IPDialerTargetFormat>(stream, typeof(byte));
            _targetEncryption = Structure.DeserializeInt<IPDialerTargetEncryption>(stream, typeof(byte));
            _targetDeliveryFlags = Structure.DeserializeInt<IPDialerTargetDeliveryFlags>(stream, typeof(ushort));
            _targetFlags = Structure.DeserializeInt<IPDialerTargetFlags>(stream, typeof(byte));
        }

        public void Init()
        {
            // There are no arrays to allocate here, so InitFields alone sets the defaults.
            Structure.InitFields(this);
        }
        #endregion
    }
}
