/*
 * Pairs a flash header with one BuildingMap per user-profile slot and converts them to and from a
 * stream. Serialize writes the header and then the array, and Deserialize reads both back in the
 * same order.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// The <c>UserBuildingAccess</c> class represents flash record that contains user buildings access.
    /// </summary>
    [Serializable]
    public sealed class UserBuildingAccess : IFlashRecord
    {
        #region Structure of the variables

        private FlashHeader _header;
        private BuildingMap[] _buildingMaps;

        #endregion

        #region Properties of Elements

        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public BuildingMap[] BuildingMaps
        {
            get { return _buildingMaps; }
            set { _buildingMaps = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // The slot count is borrowed from UserProfiles.MaximumUserProfiles (250). Changing
            // that constant changes the layout of this record and of UserProfiles together.
            Structure.SerializeArray(stream, _buildingMaps, UserProfiles.MaximumUserProfiles);
        }


        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            // Reads the same 250-entry count used on write, so both sides stay tied to the one
            // constant.
            _buildingMaps = Structure.DeserializeArray<BuildingMap>(stream, UserProfiles.MaximumUserProfiles);
        }

        public void Init()
        {
            Structure.InitFields(this);
            BuildingMaps = Structure.NewArray<BuildingMap>(UserProfiles.MaximumUserProfiles);
        }

        #endregion
    }
}
