/*
 * Holds a network device record laid out as a device header, Ethernet options, a topology byte,
 * four one-byte port speeds, a configuration byte, then three reserved bytes and eight reserved
 * uints. The write and the read follow exactly that order. Deserialize creates the header and
 * options objects itself before each reads its own part. Init applies InitFields and then gives
 * PortSpeeds a four-slot array.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{

    public sealed class Ncf1000 : IFlashDeviceRecord
    {
        #region Constant Variables
        /// <summary>
        /// The trailing reserved area is 3 bytes plus 8 uints of 4 bytes, 35 bytes in total.
        /// </summary>
        public static readonly int BytesReserved = 3;
        public static readonly int UintsReserved = 8;
        /// <summary>
        /// Port count shared by the write, the read and Init, so all three use four entries.
        /// </summary>
        public static readonly int TotalPorts = 4;
        #endregion

        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        private EthernetOptions _options;
        private NetworkTopology _mode;
        private PortSpeed[] _portSpeeds;
        private NetworkConfiguration _configuration;
        private byte[] _reservedBytes;
        private uint[] _reservedUints;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _deviceHeader.Header;
            set => _deviceHeader.Header = value;
        }
        public PDeviceFlashHeader DeviceHeader
        {
            get => _deviceHeader;
            set => _deviceHeader = value;
        }
        public EthernetOptions Options
        {
            get => _options;
            set => _options = value;
        }
        public NetworkTopology Mode
        {
            get => _mode;
            set => _mode = value;
        }
        public PortSpeed[] PortSpeeds
        {
            get => _portSpeeds;
            set => _portSpeeds = value;
        }
        public NetworkConfiguration Configuration
        {
            get => _configuration;
            set => _configuration = value;
        }
        public byte[] ReservedBytes
        {
            get => _reservedBytes;
            set => _reservedBytes = value;
        }
        public uint[] ReservedUints
        {
            get => _reservedUints;
            set => _reservedUints = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // The options serialize themselves, directly after the device header and before the
            // mode byte.
            _options.Serialize(stream);
            Structure.SerializeInt(stream, _mode, typeof(byte));
            // The speeds are written one byte per port, giving four bytes for the four ports.
            Structure.SerializeIntArray(stream, _portSpeeds, TotalPorts, typeof(byte));
            Structure.SerializeInt(stream, _configuration, typeof(byte));
            Structure.SerializeIntArray(stream, _reservedBytes, BytesReserved, typeof(byte));
            Structure.SerializeIntArray(stream, _reservedUints, UintsReserved, typeof(uint));
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            // The options are rebuilt on each read, so values from an earlier load cannot leak
            // through.
            _options = new EthernetOptions();
            _options.Deserialize(stream);
            _mode = Structure.DeserializeInt<NetworkTopology>(stream, typeof(byte));
            _portSpeeds = Structure.DeserializeIntArray<PortSpeed>(stream, TotalPorts, typeof(byte));
            _configuration = Structure.DeserializeInt<NetworkConfiguration>(stream, typeof(byte));
            _reservedBytes = Structure.DeserializeIntArray<byte>(stream, BytesReserved, typeof(byte));
            _reservedUints = Structure.DeserializeIntArray<uint>(stream, UintsReserved, typeof(uint));
        }

        public void Init()
        {
            Structure.InitFields(this);
            // The enum array starts with every slot at zero.
            PortSpeeds = new PortSpeed[TotalPorts];
        }
        #endregion
    }
}
