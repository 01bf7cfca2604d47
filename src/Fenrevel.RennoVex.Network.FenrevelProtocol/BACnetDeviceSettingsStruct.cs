/*
 * Serializes one device's settings as a message payload. To writes the twelve properties to the
 * Writer under field indices 0 through 11, and From reads the same indices back into the backing
 * fields. InformationStruct.CreateData creates this class when its MessageType is 25, and the
 * enclosing message then calls To or From on it. The constructor fills every field first, so an
 * instance that is never read still serializes with those starting values.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// BACnetDeviceSettingsStruct
    /// 
    /// </summary>
    public class BACnetDeviceSettingsStruct : Message
    {
        /// <summary>
        /// Same number that InformationStruct.CreateData switches on to build this class.
        /// </summary>
        public const ushort MessageEnum = 25;
        public const uint ProtocolVersion = 20;

        private string _ObjectName;
        public string ObjectName
        {
            get => _ObjectName;
            set => _ObjectName = value;
        }

        private uint _ObjectType;
        public uint ObjectType
        {
            get => _ObjectType;
            set => _ObjectType = value;
        }

        private uint _ObjectInstance;
        public uint ObjectInstance
        {
            get => _ObjectInstance;
            set => _ObjectInstance = value;
        }

        private string _Description;
        public string Description
        {
            get => _Description;
            set => _Description = value;
        }

        private uint _NotificationClass;
        public uint NotificationClass
        {
            get => _NotificationClass;
            set => _NotificationClass = value;
        }

        private uint _PollDelay;
        public uint PollDelay
        {
            get => _PollDelay;
            set => _PollDelay = value;
        }

        private uint _KeepAliveDelay;
        public uint KeepAliveDelay
        {
            get => _KeepAliveDelay;
            set => _KeepAliveDelay = value;
        }

        private uint _WhoIsDelay;
        public uint WhoIsDelay
        {
            get => _WhoIsDelay;
            set => _WhoIsDelay = value;
        }

        /// <summary>
        /// This and the three switches below are stored as bytes, not bools. The constructor gives
        /// them 1 or 0, and From passes (byte)0 so its fallback argument has the same type as the
        /// byte field.
        /// </summary>
        private byte _UseGetEventInformation;
        public byte UseGetEventInformation
        {
            get => _UseGetEventInformation;
            set => _UseGetEventInformation = value;
        }

        private byte _UseReadPropertyMultiple;
        public byte UseReadPropertyMultiple
        {
            get => _UseReadPropertyMultiple;
            set => _UseReadPropertyMultiple = value;
        }

        private byte _UseObjectListByArrayIndex;
        public byte UseObjectListByArrayIndex
        {
            get => _UseObjectListByArrayIndex;
            set => _UseObjectListByArrayIndex = value;
        }

        private byte _EventsByNotification;
        public byte EventsByNotification
        {
            get => _EventsByNotification;
            set => _EventsByNotification = value;
        }

        /// <summary>
        /// Gives every field a starting value before any read, so the strings are empty rather than
        /// null when To runs on a fresh instance.
        /// </summary>
        public BACnetDeviceSettingsStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _ObjectName = string.Empty;
            _ObjectType = 0;
            _ObjectInstance = 0;
            _Description = string.Empty;
            _NotificationClass = 0;
            _PollDelay = 0;
            // The starting values of 10000 for both delays and 1 for the first two switches apply
            // only until a setter or From replaces them; From passes 0 as its fallback argument
            // for these indices.
            _KeepAliveDelay = 10000;
            _WhoIsDelay = 10000;
            _UseGetEventInformation = 1;
            _UseReadPropertyMultiple = 1;
            _UseObjectListByArrayIndex = 0;
            _EventsByNotification = 0;
        }

        /// <summary>
        /// Writes the fields in declaration order with indices 0 to 11. The same success flag is
        /// passed by reference to every PutValue call, so any call can change it for the whole
        /// message.
        /// </summary>
        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, ObjectName);
                Writer.PutValue(ref success, 1, ObjectType);
                Writer.PutValue(ref success, 2, ObjectInstance);
                Writer.PutValue(ref success, 3, Description);
                Writer.PutValue(ref success, 4, NotificationClass);
                Writer.PutValue(ref success, 5, PollDelay);
                Writer.PutValue(ref success, 6, KeepAliveDelay);
                Writer.PutValue(ref success, 7, WhoIsDelay);
                Writer.PutValue(ref success, 8, UseGetEventInformation);
                Writer.PutValue(ref success, 9, UseReadPropertyMultiple);
                Writer.PutValue(ref success, 10, UseObjectListByArrayIndex);
                Writer.PutValue(ref success, 11, EventsByNotification);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Reads indices 0 to 11 straight into the backing fields by reference, so the property
        /// setters do not run. Each index must name the same field here as in To, or values land in
        /// the wrong property after a round trip.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _ObjectName, false, "");
                Reader.GetValue(ref success, 1, ref _ObjectType, false, 0);
                Reader.GetValue(ref success, 2, ref _ObjectInstance, false, 0);
                Reader.GetValue(ref success, 3, ref _Description, false, "");
                Reader.GetValue(ref success, 4, ref _NotificationClass, false, 0);
                Reader.GetValue(ref success, 5, ref _PollDelay, false, 0);
                Reader.GetValue(ref success, 6, ref _KeepAliveDelay, false, 0);
                Reader.GetValue(ref success, 7, ref _WhoIsDelay, false, 0);
                Reader.GetValue(ref success, 8, ref _UseGetEventInformation, false, (byte)0);
                Reader.GetValue(ref success, 9, ref _UseReadPropertyMultiple, false, (byte)0);
                Reader.GetValue(ref success, 10, ref _UseObjectListByArrayIndex, false, (byte)0);
                Reader.GetValue(ref success, 11, ref _EventsByNotification, false, (byte)0);
            }
            else
            {
                success = false;
            }
        }
    }
}
