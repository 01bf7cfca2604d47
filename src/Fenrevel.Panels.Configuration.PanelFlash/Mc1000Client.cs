/*
 * Holds a client device record: a device header, a one-byte connection setting and a reserved
 * block of eight ushorts. Serialize and Deserialize handle these parts in the same order, and
 * Deserialize builds a new header before reading into it.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class Mc1000Client : IFlashDeviceRecord
    {
        #region Constant Variables
        /// <summary>
        /// Count of ushorts in the reserved block, which spans 8 × 2 = 16 bytes on the stream.
        /// </summary>
        public static readonly int ReservedSize = 8;
        #endregion

        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        private Mc1000ClientConnection _clientConnection;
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
        public Mc1000ClientConnection ClientConnection
        {
            get => _clientConnection;
            set => _clientConnection = value;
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
            // The connection enum is stored as one byte, so its values must fit in 0 to 255.
            Structure.SerializeInt(stream, _clientConnection, typeof(byte));
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            _clientConnection = Structure.DeserializeInt<Mc1000ClientConnection>(stream, typeof(byte));
            // The reserved values are read as ushorts at the same count used on write, so the read
            // ends where the write ended.
            _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }
        #endregion
    }
}
