/*
 * Stores one IP dialer device record and moves it to and from a flash stream: a device header, a
 * UDP port, then a fixed block of dialer table entries. Serialize and Deserialize handle these
 * three parts in the same order, so the layout on the stream depends on the two methods staying
 * matched. Init builds a default record with the table array already at full size.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class IPDialer : IFlashDeviceRecord
    {
        #region Constant Variables
        /// <summary>
        /// Number of table entries passed to the write, the read and Init alike, so the three stay
        /// in agreement.
        /// </summary>
        public static readonly int MaximumIPReportingTables = 64;
        #endregion

        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        private ushort _udpProtocolPort;
        private IPDialerTableEntry[] _iPDialerTables;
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
        public ushort UdpProtocolPort
        {
            get => _udpProtocolPort;
            set => _udpProtocolPort = value;
        }
        public IPDialerTableEntry[] IPDialerTables
        {
            get => _iPDialerTables;
            set => _iPDialerTables = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // The port is stored with a two-byte ushort width.
            Structure.SerializeInt(stream, _udpProtocolPort, typeof(ushort));
            Structure.SerializeArray(stream, _iPDialerTables, MaximumIPReportingTables);
        }

        public void Deserialize(Stream stream)
        {
            // A new header is built before reading, so nothing from an earlier load survives in a
            // reused object.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            _udpProtocolPort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _iPDialerTables = Structure.DeserializeArray<IPDialerTableEntry>(stream, MaximumIPReportingTables);
        }

        public void Init()
        {
            Structure.InitFields(this);
            IPDialerTables = Structure.NewArray<IPDialerTableEntry>(MaximumIPReportingTables);
        }
        #endregion
    }
}
