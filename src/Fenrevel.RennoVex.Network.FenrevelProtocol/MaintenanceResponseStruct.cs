using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	/// <summary>
	/// MaintenanceResponseStruct - a response to a maintenance request.
	/// </summary>
	public class MaintenanceResponseStruct : Message
    {
        #region Constants

        /// <summary>
        /// Must equal the case in ProtocolMessage.CreateData that builds this type (68).
        /// </summary>
        public const ushort MessageEnum = 68;
        public const uint ProtocolVersion = 20;

        #endregion

        #region Enums

        /// <summary>
        /// Values are implicit (MR_OK = 0, MR_NOTSUPPORTED = 1, MR_FAILED = 2) and travel as
        /// UInt16, so reordering the members changes their meaning on the wire. The field default 0
        /// reads as MR_OK.
        /// </summary>
        public enum MaintenanceResponseTypeEnum { MR_OK, MR_NOTSUPPORTED, MR_FAILED }

        #endregion
        
        #region Members

        /// <summary>
        /// Kept as UInt16 so any received number is stored; a value outside the enum comes back
        /// from ResponseType as an unnamed enum value.
        /// </summary>
        private UInt16		_ResponseType = (UInt16)0;

        #endregion

        #region Properties

        public MaintenanceResponseTypeEnum ResponseType
        {
	        get	{ return (MaintenanceResponseTypeEnum)_ResponseType; }
	        set	{ _ResponseType = (UInt16)value; }
        }

        #endregion

        public MaintenanceResponseStruct(ProtocolBuffer buffer) : base(buffer)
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
            Writer.PutValue(ref success, 0, (UInt16)ResponseType);

        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            // Tag 0 is required.
            Reader.GetValue(ref success, 0, ref _ResponseType, false, 0);

            }

    };

}
