/*
 * Serializes one set of notification settings as the payload that InformationStruct.CreateData
 * builds for MessageType 26. To and From move thirteen fields through the buffer under indices 0
 * through 12. ProcessID is the one conditional field: To writes it only when it differs from 1,
 * and From reads it with the flag set and 1 as its fallback, matching its starting value. The
 * index each field uses in To must match the one in From for a round trip to restore the same
 * values.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// BACnetNotificationSettingsStruct
    /// 
    /// </summary>
    public class BACnetNotificationSettingsStruct : Message
    {
        public const ushort MessageEnum = 26;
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

        private byte _AckRequired;
        public byte AckRequired
        {
            get => _AckRequired;
            set => _AckRequired = value;
        }

        private byte _UseObjectID;
        public byte UseObjectID
        {
            get => _UseObjectID;
            set => _UseObjectID = value;
        }

        /// <summary>
        /// DOW, StartTime and StopTime are plain uints with no range checks in this class; whatever
        /// value is set is what To writes.
        /// </summary>
        private uint _DOW;
        public uint DOW
        {
            get => _DOW;
            set => _DOW = value;
        }

        private uint _StartTime;
        public uint StartTime
        {
            get => _StartTime;
            set => _StartTime = value;
        }

        private uint _StopTime;
        public uint StopTime
        {
            get => _StopTime;
            set => _StopTime = value;
        }

        private byte _UseConfirmed;
        public byte UseConfirmed
        {
            get => _UseConfirmed;
            set => _UseConfirmed = value;
        }

        private uint _ProcessID;
        public uint ProcessID
        {
            get => _ProcessID;
            set => _ProcessID = value;
        }

        private byte _ProgrammedInDevice;
        public byte ProgrammedInDevice
        {
            get => _ProgrammedInDevice;
            set => _ProgrammedInDevice = value;
        }

        /// <summary>
        /// Everything starts at zero or empty except ProcessID.
        /// </summary>
        public BACnetNotificationSettingsStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _ObjectName = string.Empty;
            _ObjectType = 0;
            _ObjectInstance = 0;
            _Description = string.Empty;
            _NotificationClass = 0;
            _AckRequired = 0;
            _UseObjectID = 0;
            _DOW = 0;
            _StartTime = 0;
            _StopTime = 0;
            _UseConfirmed = 0;
            // 1 is both the value To leaves out and From's fallback for index 11, so a fresh
            // instance writes nothing under that index.
            _ProcessID = 1;
            _ProgrammedInDevice = 0;
        }

        /// <summary>
        /// Writes indices 0 to 12 in order, but index 11 may be skipped. The indices after it keep
        /// their numbers, so index 12 is still ProgrammedInDevice when 11 is absent.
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
                Writer.PutValue(ref success, 5, AckRequired);
                Writer.PutValue(ref success, 6, UseObjectID);
                Writer.PutValue(ref success, 7, DOW);
                Writer.PutValue(ref success, 8, StartTime);
                Writer.PutValue(ref success, 9, StopTime);
                Writer.PutValue(ref success, 10, UseConfirmed);
                // Example: a ProcessID of 1 writes nothing for index 11, while a ProcessID of 5
                // writes 5 under index 11.
                if (_ProcessID != 1)
                    Writer.PutValue(ref success, 11, ProcessID);
                Writer.PutValue(ref success, 12, ProgrammedInDevice);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Reads into the backing fields by reference, in the same index order that To uses.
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
                Reader.GetValue(ref success, 5, ref _AckRequired, false, (byte)0);
                Reader.GetValue(ref success, 6, ref _UseObjectID, false, (byte)0);
                Reader.GetValue(ref success, 7, ref _DOW, false, 0);
                Reader.GetValue(ref success, 8, ref _StartTime, false, 0);
                Reader.GetValue(ref success, 9, ref _StopTime, false, 0);
                Reader.GetValue(ref success, 10, ref _UseConfirmed, false, (byte)0);
                // This is the only read in this class with the flag set to true. Together with the
                // fallback of 1, it pairs with To omitting index 11 when ProcessID is 1.
                Reader.GetValue(ref success, 11, ref _ProcessID, true, 1);
                Reader.GetValue(ref success, 12, ref _ProgrammedInDevice, false, (byte)0);
            }
            else
            {
                success = false;
            }
        }
    }
}
