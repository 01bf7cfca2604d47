/*
 * Holds a host device record: a device header, a block of two client entries and eight reserved
 * ushorts, written and read in that order. Deserialize builds a new header before reading into it.
 * Init creates the client array at full size after InitFields.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class Mc1000Host : IFlashDeviceRecord
    {
        #region Constant Variables
        /// <summary>
        /// Number of client slots used by the write, the read and Init; all three must agree.
        /// </summary>
        public static readonly int MaximumMc1000ClientConnections = 2;
        /// <summary>
        /// Eight ushorts, 16 bytes, follow the client block.
        /// </summary>
        public static readonly int ReservedSize = 8;
        #endregion

        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        private ClientData[] _clients;
        private ushort[] _reservedBytes;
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
        public ClientData[] Clients
        {
            get => _clients;
            set => _clients = value;
        }
        public ushort[] ReservedBytes
        {
            get => _reservedBytes;
            set => _reservedBytes = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // The clients go before the reserved block; moving either one would change the layout
            // that Deserialize expects.
            Structure.SerializeArray(stream, _clients, MaximumMc1000ClientConnections);
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            _clients = Structure.DeserializeArray<ClientData>(stream, MaximumMc1000ClientConnections);
            _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
        }

        public void Init()
        {
            Structure.InitFields(this);
            // This is assigned after InitFields, so the two-slot array is kept.
            Clients = Structure.NewArray<ClientData>(MaximumMc1000ClientConnections);
        }
        #endregion
    }
}
