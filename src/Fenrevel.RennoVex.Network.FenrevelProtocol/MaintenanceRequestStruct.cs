/*
 * Carries a maintenance request as three tagged fields: the request type at tag 0, a URI prefix at
 * tag 1 and a fixed 32-byte password at tag 2. To writes them in tag order and From reads them
 * back in the same order into the backing fields, so both methods must keep the same tag numbers.
 * ProtocolMessage creates this body when its MessageType is 67.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	/// <summary>
	/// MaintenanceRequestStruct - a request to make a maintenance action.
	/// </summary>
	public class MaintenanceRequestStruct : Message
    {
        #region Constants

        public const ushort MessageEnum = 67;
        public const uint ProtocolVersion = 20;

        #endregion

        #region Enums

        public enum MaintenanceRequestTypeEnum { MT_REMOVE_PASSIVE = 0 }

        #endregion
        
        #region Members

        private UInt16		_RequestType = (UInt16)0;
        private string		_UriPrefix	= "";
        /// <summary>
        /// Fixed at 32 bytes and zero-filled at creation. The indexed Password methods below read
        /// and write single bytes, so an index outside 0 to 31 throws IndexOutOfRangeException.
        /// </summary>
        private byte[]		_Password = new byte[32];

        #endregion

        #region Properties

        /// <summary>
        /// The wire holds a UInt16, and any number read in is cast straight to the enum. Values
        /// other than 0 therefore come back as unnamed enum values rather than failing.
        /// </summary>
        public MaintenanceRequestTypeEnum RequestType
        {
	        get	{ return (MaintenanceRequestTypeEnum)_RequestType; }
	        set	{ _RequestType = (UInt16)value; }
        }

        public string UriPrefix
        {
	        get	{ return _UriPrefix; }
	        set	{ _UriPrefix = value; }
        }

        public byte Password(int index)
        {
            return _Password[index];
        }

        public void Password(int index, byte value)
        {
            _Password[index] = value;
        }

        #endregion

        public MaintenanceRequestStruct(ProtocolBuffer buffer) : base(buffer)
        {
        }

        /// <summary>
        /// Put all values into the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void To(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            // write non-default values
            Writer.PutValue(ref success, 0, (UInt16)RequestType);
            // An empty prefix is left off the wire entirely. From passes true for tag 1, the only
            // tag read that way here, which lines up with this omission.
            if (UriPrefix != "")
            {
                Writer.PutValue(ref success, 1, UriPrefix);
            }
            Writer.PutValue(ref success, 2, _Password, 32);

        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            int _PasswordLength = 0;

            Reader.GetValue(ref success, 0, ref _RequestType, false, 0);
            Reader.GetValue(ref success, 1, ref _UriPrefix, true, "");
            // The 32 here matches the size allocated for _Password and the count used when writing
            // it in To.
            Reader.GetValue(ref success, 2, ref _Password, ref _PasswordLength, 32, false, (byte)0);

            }

    };

}
