using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// A panel assignment list.
    /// </summary>
    public sealed class PanelAssignmentList :
        IFlashSerializable
    {
        /// <summary>
        /// This list has no header of its own; its size comes from PanelDefinition.BuildingMapSize,
        /// so changing that constant changes this layout too.
        /// </summary>
        private byte[] _panelAssignments;

        /// <summary>
        /// List of panel assignments.
        /// </summary>
        public byte[] PanelAssignments
        {
            get { return _panelAssignments; }
            set { _panelAssignments = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            // Always 32 bytes, one per map entry, so every list in the dialer table has the same
            // size.
            Structure.SerializeIntArray(stream, _panelAssignments, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _panelAssignments = Structure.DeserializeIntArray<byte>(stream, PanelDefinition.BuildingMapSize, typeof(byte));
        }

        #endregion
        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
            // Sized to BuildingMapSize so Serialize has that many entries to write.
            PanelAssignments = new byte[PanelDefinition.BuildingMapSize];
        }

        #endregion
    }
}
