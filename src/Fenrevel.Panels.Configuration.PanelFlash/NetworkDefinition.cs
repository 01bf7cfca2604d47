/*
 * Holds the network-wide flash record: a plain header, three port numbers, a reserved block of
 * ushorts, then blocks of panel and building definitions. Serialize and Deserialize handle these
 * parts in the same order, with a new header built before reading. Init sizes the panel and
 * building blocks to 250 each after InitFields.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class NetworkDefinition : IFlashRecord
    {
        #region Constant Variables
        /// <summary>
        /// The default ports are ints while the fields are ushorts; 40000 to 40002 all fit under
        /// the ushort limit of 65535.
        /// </summary>
        public static readonly int DefaultServerPort = 40001;
        public static readonly int DefaultClientPort = 40000;
        public static readonly int DefaultNetworkAudioPort = 40002;
        public static readonly int NetworkPanelMax = 250;
        public static readonly int NetworkBuildingMax = 250;
        /// <summary>
        /// One more than the panel count, which gives 251.
        /// </summary>
        public static readonly int NetworkPanelIdMax = NetworkPanelMax + 1;
        /// <summary>
        /// Number of ushorts in the block held by Unused, 63 × 2 = 126 bytes.
        /// </summary>
        public static readonly int ReservedSize = 63;
        #endregion

        #region Private Instance Variables
        private FlashHeader _header;
        private ushort _serverPort;
        private ushort _clientPort;
        private ushort _networkAudioPort;
        private ushort[] _unused;
        private PanelDefinition[] _panels;
        private BuildingDefinition[] _buildings;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }
        public ushort ServerPort
        {
            get => _serverPort;
            set => _serverPort = value;
        }
        public ushort ClientPort
        {
            get => _clientPort;
            set => _clientPort = value;
        }
        public ushort NetworkAudioPort
        {
            get => _networkAudioPort;
            set => _networkAudioPort = value;
        }
        public ushort[] Unused
        {
            get => _unused;
            set => _unused = value;
        }
        public PanelDefinition[] Panels
        {
            get => _panels;
            set => _panels = value;
        }
        public BuildingDefinition[] Buildings
        {
            get => _buildings;
            set => _buildings = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            Structure.SerializeInt(stream, _serverPort, typeof(ushort));
            Structure.SerializeInt(stream, _clientPort, typeof(ushort));
            Structure.SerializeInt(stream, _networkAudioPort, typeof(ushort));
            // The reserved block sits between the ports and the panels, so its size decides where
            // the panel block starts.
            Structure.SerializeIntArray(stream, _unused, ReservedSize, typeof(ushort));
            Structure.SerializeArray(stream, _panels, NetworkPanelMax);
            Structure.SerializeArray(stream, _buildings, NetworkBuildingMax);
        }

        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _serverPort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _clientPort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _networkAudioPort = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _unused = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
            // Panels are read before buildings, matching the write order.
            _panels = Structure.DeserializeArray<PanelDefinition>(stream, NetworkPanelMax);
            _buildings = Structure.DeserializeArray<BuildingDefinition>(stream, NetworkBuildingMax);
        }

        public void Init()
        {
            Structure.InitFields(this);
            Panels = Structure.NewArray<PanelDefinition>(NetworkPanelMax);
            // Both blocks are assigned after InitFields, so their 250-slot arrays are what remain.
            Buildings = Structure.NewArray<BuildingDefinition>(NetworkBuildingMax);
        }
        #endregion
    }

}
