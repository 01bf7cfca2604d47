/*
 * Describes one user entry: a name, a code and a set of access flags, stored in fixed widths.
 * Serialize and Deserialize handle them in the order name, code, flags. UserProfiles holds these
 * entries in a fixed-size array.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class UserProfile : IFlashSerializable
    {
        #region Structure of the variables

        /// <summary>
        /// Fixed text width for the username. Changing it moves the code and flags that follow.
        /// </summary>
        public static readonly int StandardTextLength = 21;
        /// <summary>
        /// Fixed text width for the user code.
        /// </summary>
        public static readonly int UserCodeLength = 9;

        private string _username;
        private string _userCode;
        private UserProfileAccessFlags _accessFlags;

        #endregion

        #region Properties of Elements

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string UserCode
        {
            get { return _userCode; }
            set { _userCode = value; }
        }

        public UserProfileAccessFlags AccessFlags
        {
            get { return _accessFlags; }
            set { _accessFlags = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _username, StandardTextLength);
            Structure.SerializeString(stream, _userCode, UserCodeLength);
            // The flags enum is written with the ulong width, so it gets the widest integer slot
            // in the entry.
            Structure.SerializeInt(stream, _accessFlags, typeof (ulong));
        }


        public void Deserialize(Stream stream)
        {
            _username = Structure.DeserializeString(stream, StandardTextLength);
            _userCode = Structure.DeserializeString(stream, UserCodeLength);
            _accessFlags = Structure.DeserializeInt<UserProfileAccessFlags>(stream, typeof (ulong));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion

    }
}
