/*
 * Pairs a zone number with a building reference mask as one fixed-layout flash entry. Serialize
 * writes the zone with ushort width and then PanelDefinition.BuildingMapSize mask bytes,
 * Deserialize reads them in that order, and Init allocates the mask at the same size after
 * InitFields.
 */
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Panel reference definition.
    /// </summary>
    public sealed class PanelReference :
        IFlashSerializable
    {
        private ushort _zone;

        /// <summary>
        /// Zone number.
        /// </summary>
        public ushort Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }

        /// <summary>
        /// Sized by PanelDefinition.BuildingMapSize, so changing that constant changes this entry's
        /// layout as well.
        /// </summary>
        private byte[] _buildingReferenceMask;

        /// <summary>
        /// Mask of buildings referenced.
        /// </summary>
        public byte[] BuildingReferenceMask
        {
            get { return _buildingReferenceMask; }
            set { _buildingReferenceMask = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            Structure.SerializeInt(stream, _zone, typeof(ushort));
            // The mask follows the zone, so its offset is fixed by the zone's ushort width.
            Structure.SerializeIntArray(stream, _buildingReferenceMask, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _zone = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _buildingReferenceMask = Structure.DeserializeIntArray<byte>(stream, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
            // Replaces whatever InitFields set for the mask with a 32-byte array.
            BuildingReferenceMask = new byte[PanelDefinition.BuildingMapSize];
        }
        #endregion
    }
}
