/*
 * Carries version details in five tags: major, minor and build numbers at tags 0 to 2, and two
 * strings for panel type and database version at tags 3 and 4. To writes them in tag order,
 * leaving out only a zero build, and From reads them back in the same order. ProtocolMessage
 * builds this body for MessageType 66.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	/// <summary>
	/// VersionResponseStruct - response to a VersionRequest.
	/// </summary>
	public class VersionResponseStruct : Message
    {
        #region Constants

        public const ushort MessageEnum = 66;
        public const uint ProtocolVersion = 20;

        #endregion
        
        #region Members

        private UInt32		_Major		= (UInt32)0;
        private UInt32		_Minor		= (UInt32)0;
        private UInt32		_Build		= (UInt32)0;
        private string		_PanelType	= "";
        private string		_DBVersion	= "";

        #endregion

        #region Properties

        public UInt32 Major
        {
	        get	{ return _Major; }
	        set	{ _Major = value; }
        }

        public UInt32 Minor
        {
	        get	{ return _Minor; }
	        set	{ _Minor = value; }
        }

        public UInt32 Build
        {
	        get	{ return _Build; }
	        set	{ _Build = value; }
        }

        public string PanelType
        {
	        get	{ return _PanelType; }
	        set	{ _PanelType = value; }
        }

        public string DBVersion
        {
	        get	{ return _DBVersion; }
	        set	{ _DBVersion = value; }
        }

        #endregion

        public VersionResponseStruct(ProtocolBuffer buffer) : base(buffer)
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
            Writer.PutValue(ref success, 0, Major);
            Writer.PutValue(ref success, 1, Minor);
            // Build is the one optional field: a value of 0 is not written, while a zero Major or
            // Minor and empty strings still are. For example, version 3.1.0 writes tags 0, 1, 3
            // and 4 only.
            if (_Build != 0)
            {
                Writer.PutValue(ref success, 2, Build);
            }
            Writer.PutValue(ref success, 3, PanelType);
            Writer.PutValue(ref success, 4, DBVersion);

        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            Reader.GetValue(ref success, 0, ref _Major, false, 0);
            Reader.GetValue(ref success, 1, ref _Minor, false, 0);
            // Only tag 2 is read with true, matching the conditional write in To. Its default of 0
            // equals the field's initial value.
            Reader.GetValue(ref success, 2, ref _Build, true, 0);
            Reader.GetValue(ref success, 3, ref _PanelType, false, "");
            Reader.GetValue(ref success, 4, ref _DBVersion, false, "");

            }

    };

}
