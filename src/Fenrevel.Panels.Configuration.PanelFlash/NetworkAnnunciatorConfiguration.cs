/*
 * Holds one annunciator's settings: two custom message strings and a building map byte array. Both
 * methods handle the two messages at length 41 and then the map. The map's size comes from
 * PanelDefinition.BuildingMapSize, so the two types share one value.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{

    public sealed class NetworkAnnunciatorConfiguration : IFlashSerializable
    {
        /// <summary>
        /// Fixed length used for both messages, on write and on read.
        /// </summary>
        public static readonly int CustomMessageSize = 41;

        #region Private Instance Variables
        private string _customMessage1;
        private string _customMessage2;
        private byte[] _buildingMap;
        #endregion

        #region Public Variables
        public string CustomMessage1
        {
            get => _customMessage1;
            set => _customMessage1 = value;
        }
        public string CustomMessage2
        {
            get => _customMessage2;
            set => _customMessage2 = value;
        }
        public byte[] BuildingMap
        {
            get => _buildingMap;
            set => _buildingMap = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _customMessage1, CustomMessageSize);
            Structure.SerializeString(stream, _customMessage2, CustomMessageSize);
            // The map is written as bytes at the PanelDefinition size, so changing that constant
            // changes this layout too.
            Structure.SerializeIntArray(stream, _buildingMap, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        public void Deserialize(Stream stream)
        {
            _customMessage1 = Structure.DeserializeString(stream, CustomMessageSize);
            _customMessage2 = Structure.DeserializeString(stream, CustomMessageSize);
            _buildingMap = Structure.DeserializeIntArray<byte>(stream, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        public void Init()
        {
            Structure.InitFields(this);
            // This creates a plain byte array with every entry zero.
            BuildingMap = new byte[PanelDefinition.BuildingMapSize];
        }
        #endregion
    }
}
