/*
 * Holds one building entry for panel flash: a fixed-width name, a flags word and a reserved word,
 * written to and read from a stream through the shared Structure helpers. The layout is
 * positional, so Serialize and Deserialize must handle the fields in the same order and with the
 * same widths. Init sets the field defaults on a new instance.
 */
#pragma warning disable SA1623

using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class BuildingDefinition : IFlashSerializable
    {
        /// <summary>
        /// Serialize and Deserialize both use this width for the name, so changing it moves every
        /// field stored after the name.
        /// </summary>
        public static readonly int BuildingNameLength = 17;

        private string _buildingName;
        private NetworkBuildingFlags _flags;
        private ushort _reserved;

        public string BuildingName
        {
            get { return _buildingName; }

            set { _buildingName = value; }
        }

        public NetworkBuildingFlags Flags
        {
            get { return _flags; }

            set { _flags = value; }
        }

        public ushort Reserved
        {
            get { return _reserved; }

            set { _reserved = value; }
        }

        #region IFlashSerializable Members

        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _buildingName, BuildingNameLength);
            // Flags use the ushort width here, matching the width Deserialize reads them back
            // with.
            Structure.SerializeInt(stream, _flags, typeof(ushort));
            Structure.SerializeInt(stream, _reserved, typeof(ushort));
        }

        public void Deserialize(Stream stream)
        {
            _buildingName = Structure.DeserializeString(stream, BuildingNameLength);
            _flags = Structure.DeserializeInt<NetworkBuildingFlags>(stream, typeof(ushort));
            _reserved = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        }
        #endregion

        #region IFlashSerializable Members

        public void Init() => Structure.InitFields(this);

        #endregion
    }
}
