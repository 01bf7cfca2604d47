/*
 * Wraps a single BACnet command code as the payload CommandStruct builds for message number 45.
 * The enum is stored in a ushort and written and read as field 0, so any ushort that is read
 * becomes a Command value, even when no named member matches.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class BACnetCommandStruct:Protocols.Runtime.Message
    {
        public enum BACnetCommandEnum
        {
            M_DISCOVER_DEVICES = 0,
            M_DISCOVER_OBJECTS = 1,
            M_ADD_NOTIFY = 2,
            M_REMOVE_NOTIFY = 3,
            M_CLEAR = 4,
            M_START_FIRMWARE_UPDATE = 5,
            M_REPORT_FIRMWARE_UPDATE_STATUS = 6
        }

        public const ushort MessageEnum = (ushort) 45;

        public const uint ProtocolVersion = 20;

        private ushort _Command;
        public BACnetCommandEnum Command
        {
            // The cast back to the enum does no range check. A stored 9, for example, yields an
            // unnamed BACnetCommandEnum value.
            get { return (BACnetCommandEnum) this._Command; }
            set { this._Command = (ushort) value; }
        }

        public BACnetCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _Command = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Command);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._Command, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
