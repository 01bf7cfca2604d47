/*
 * Holds the flash header and the fixed table of user profiles. Serialize writes the header
 * followed by MaximumUserProfiles entries, Deserialize reads them in that order, and Init creates
 * the table at full size.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class UserProfiles : IFlashRecord
    {
        #region Structure of the variables

        /// <summary>
        /// Table size for this record. UserBuildingAccess also uses this value as its own slot
        /// count, so changing it changes both layouts.
        /// </summary>
        public static readonly int MaximumUserProfiles = 250;

        private FlashHeader _header;
        private UserProfile[] _profiles;

        #endregion

        #region Properties of Elements

        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public UserProfile[] Profiles
        {
            get { return _profiles; }
            set { _profiles = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            Structure.SerializeArray(stream, _profiles, MaximumUserProfiles);
        }


        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _profiles = Structure.DeserializeArray<UserProfile>(stream, MaximumUserProfiles);
        }

        public void Init()
        {
            Structure.InitFields(this);
            // Replaces whatever InitFields set with a new array of 250 entries.
            Profiles = Structure.NewArray<UserProfile>(MaximumUserProfiles);
        }

        #endregion
    }
}
