/*
 * Acts as an envelope that holds one command payload, chosen by a ushort message type and
 * serialized after a tag. Setting MessageType, or reading the message, calls CreateData.
 * CreateData discards the current payload and builds a fresh one of the class whose MessageEnum
 * matches, on this message's buffer. Each typed accessor returns that payload only when its exact
 * runtime type matches, and null otherwise. Callers therefore set MessageType first and fill the
 * payload afterwards. Setting it again, even to the same value, replaces the payload with a new
 * default instance.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class CommandStruct:Protocols.Runtime.Message
    {
        public const ushort MessageEnum = (ushort) 40;

        public const uint ProtocolVersion = 20;

        /// <summary>
        /// Holds the message number of the current payload. The starting value 0 matches none of
        /// the payload cases.
        /// </summary>
        private ushort _MessageType;
        public ushort MessageType
        {
            get
            {
                return _MessageType;
            }
            // The success flag here is local and is dropped. An unknown type therefore leaves the
            // payload null without reporting failure to the caller.
            set
            {
                _MessageType = value;
                bool success = true;
                CreateData(ref success);
            }
        }

        /// <summary>
        /// The current payload, or null when no type has been set or the type was not recognized.
        /// Only the constructor and CreateData assign it.
        /// </summary>
        private Protocols.Runtime.Message _subClass;

        public SimpleCommandStruct SimpleCommand
        {
            get
            {
                // GetType compares exact types, so an instance of a class derived from
                // SimpleCommandStruct would not be returned. The same check repeats in each
                // accessor below.
                if (_subClass == null || _subClass.GetType() != typeof (SimpleCommandStruct)) return null;
                else return (SimpleCommandStruct)_subClass;
            }
        }

        public PointCommandStruct PointCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (PointCommandStruct)) return null;
                else return (PointCommandStruct)_subClass;
            }
        }

        public AckCommandStruct AckCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (AckCommandStruct)) return null;
                else return (AckCommandStruct)_subClass;
            }
        }

        public ZoneDisableCommandStruct ZoneDisableCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (ZoneDisableCommandStruct)) return null;
                else return (ZoneDisableCommandStruct)_subClass;
            }
        }

        public BACnetCommandStruct BACnetCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (BACnetCommandStruct)) return null;
                else return (BACnetCommandStruct)_subClass;
            }
        }

        public AdminStruct Admin
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (AdminStruct)) return null;
                else return (AdminStruct)_subClass;
            }
        }

        public RemoteModeCommandStruct RemoteModeCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (RemoteModeCommandStruct)) return null;
                else return (RemoteModeCommandStruct)_subClass;
            }
        }

        public RemoteKeypressCommandStruct RemoteKeypressCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (RemoteKeypressCommandStruct)) return null;
                else return (RemoteKeypressCommandStruct)_subClass;
            }
        }

        public SmokeControlEnableCommandStruct SmokeControlEnableCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof (SmokeControlEnableCommandStruct)) return null;
                else return (SmokeControlEnableCommandStruct)_subClass;
            }
        }

        public CommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _MessageType = 0;
            _subClass = null;
        }

        public override Protocols.Runtime.Message CreateData(ref bool success)
        {
            // Clearing first means a failed match returns null. Example: MessageType 42 builds a
            // PointCommandStruct, after which PointCommand returns it and SimpleCommand returns
            // null. MessageType 46 matches no case, sets success to false and leaves the payload
            // null.
            _subClass = null;
            switch(MessageType)
            {
                // Case labels must be distinct constants, so two payload classes that shared a
                // MessageEnum would fail to compile.
                case SimpleCommandStruct.MessageEnum:
                    return _subClass = new SimpleCommandStruct(base.Buffer);
                case PointCommandStruct.MessageEnum:
                    return _subClass = new PointCommandStruct(base.Buffer);
                case AckCommandStruct.MessageEnum:
                    return _subClass = new AckCommandStruct(base.Buffer);
                case ZoneDisableCommandStruct.MessageEnum:
                    return _subClass = new ZoneDisableCommandStruct(base.Buffer);
                case BACnetCommandStruct.MessageEnum:
                    return _subClass = new BACnetCommandStruct(base.Buffer);
                case AdminStruct.MessageEnum:
                    return _subClass = new AdminStruct(base.Buffer);
                case RemoteModeCommandStruct.MessageEnum:
                    return _subClass = new RemoteModeCommandStruct(base.Buffer);
                case RemoteKeypressCommandStruct.MessageEnum:
                    return _subClass = new RemoteKeypressCommandStruct(base.Buffer);
                case SmokeControlEnableCommandStruct.MessageEnum:
                    return _subClass = new SmokeControlEnableCommandStruct(base.Buffer);
            }
            success = false;
            return _subClass;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, this.MessageType);
                // Tag 1 is written before the payload's own fields. With no payload, only the type
                // and the tag are written.
                Writer.PutTag(ref success, 1, true);
                this._subClass?.To(ref success);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // The value is read into the backing field to bypass the setter, so CreateData
                // runs only once, below, after the tag is read.
                Reader.GetValue(ref success, 0, ref this._MessageType, false, (ushort) 0);
                Reader.GetTag(ref success, 1, true);
                // An unrecognized type sets success to false and skips reading a payload, which
                // stays null.
                if(CreateData(ref success) != null) _subClass.From(ref success);
            }
            else success = false;
        }
    }
}
