/*
 * Reports the outcome of a command as one response code, message number 50, written and read as
 * ushort field 0. The switch in CommandStruct.CreateData has no case for 50, so this type is not
 * built as a CommandStruct payload.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class CommandResponseStruct:Protocols.Runtime.Message
    {
        public enum ResponseTypeEnum
        {
            RT_OK = 0,
            RT_ERROR = 1,
            RT_UNKNOWN_COMMAND = 2,
            RT_IN_REMOTE = 3,
            RT_NOT_IN_REMOTE = 4,
            RT_TIMEOUT = 5,
            RT_SET_NOTIFICATION_CLASS_DONE = 6,
            RT_SET_NOTIFICATION_CLASS_FAILURE = 7
        }

        public const ushort MessageEnum = (ushort) 50;

        public const uint ProtocolVersion = 20;

        private ushort _ResponseType;
        public ResponseTypeEnum ResponseType
        {
            get { return (ResponseTypeEnum) this._ResponseType; }
            set { this._ResponseType = (ushort) value; }
        }

        public CommandResponseStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero maps to RT_OK, so a freshly built response reports success until ResponseType
            // is set.
            _ResponseType = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.ResponseType);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // The raw ushort goes straight into the backing field. Values above 7 are kept and
                // read back as unnamed ResponseTypeEnum values.
                Reader.GetValue(ref success, 0, ref this._ResponseType, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
