/*
 * Wraps one information record in three parts: a header of MessageType, Type and Name; tag 3,
 * holding a single payload whose class MessageType chooses; and tag 17, holding a counted array of
 * StringDataItemStruct. CreateData is the shared step. The MessageType setter calls it, so a
 * caller who sets the type gets a fresh empty payload to fill. From calls it after reading the
 * type, so the payload can read its own fields. Each typed property, such as Panel or
 * DeviceSettings, exposes that one payload only when the class matches, so at most one of them is
 * non-null at a time.
 */
using Fenrevel.RennoVex.Protocols.Runtime;
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationStruct
    /// 
    /// </summary>
    public class InformationStruct : Message
    {
        /// <summary>
        /// 10 is this envelope's own number. Payload numbers come from MessageType, and CreateData
        /// handles values from 11 to 31, with gaps.
        /// </summary>
        public const ushort MessageEnum = 10;
        public const uint ProtocolVersion = 20;

        private ushort _MessageType;
        public ushort MessageType
        {
            get => _MessageType;
            // Setting the type discards any previous payload and builds a new one. For an unknown
            // type the payload becomes null, and the success flag that CreateData clears stays
            // local and does not reach the caller.
            set 
            {
                _MessageType = value;
                bool success = true;
                CreateData(ref success);
            }
        }

        private uint _Type;
        public uint Type
        {
            get => _Type;
            set => _Type = value;
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }
        /// <summary>
        /// The one payload selected by MessageType. It is null before a type is set or after an
        /// unknown one.
        /// </summary>
        private Message _subClass;
        /// <summary>
        /// Uses an exact GetType comparison, so it matches only an instance of exactly
        /// InformationErrorStruct, not a derived type. Every typed property below follows the same
        /// pattern.
        /// </summary>
        public InformationErrorStruct Error => (_subClass != null && _subClass.GetType() == typeof(InformationErrorStruct)) ? (InformationErrorStruct)_subClass : null;

        public WriteSuccessStruct WriteSuccess => (_subClass != null && _subClass.GetType() == typeof(WriteSuccessStruct)) ? (WriteSuccessStruct)_subClass : null;

        public InformationNoneStruct None => (_subClass != null && _subClass.GetType() == typeof(InformationNoneStruct)) ? (InformationNoneStruct)_subClass : null;

        public ClientInformationStruct ClientInformation => (_subClass != null && _subClass.GetType() == typeof(ClientInformationStruct)) ? (ClientInformationStruct)_subClass : null;

        public InformationPanelStruct Panel => (_subClass != null && _subClass.GetType() == typeof(InformationPanelStruct)) ? (InformationPanelStruct)_subClass : null;

        public InformationModuleStruct Module => (_subClass != null && _subClass.GetType() == typeof(InformationModuleStruct)) ? (InformationModuleStruct)_subClass : null;

        public InformationVm1000Struct Vm1000 => (_subClass != null && _subClass.GetType() == typeof(InformationVm1000Struct)) ? (InformationVm1000Struct)_subClass : null;

        public InformationPointStruct Point => (_subClass != null && _subClass.GetType() == typeof(InformationPointStruct)) ? (InformationPointStruct)_subClass : null;

        public InformationZoneStruct Zone => (_subClass != null && _subClass.GetType() == typeof(InformationZoneStruct)) ? (InformationZoneStruct)_subClass : null;

        public InformationGuardianSensorStruct GuardianSensor => (_subClass != null && _subClass.GetType() == typeof(InformationGuardianSensorStruct)) ? (InformationGuardianSensorStruct)_subClass : null;

        public BACnetGlobalSettingsStruct GlobalSettings => (_subClass != null && _subClass.GetType() == typeof(BACnetGlobalSettingsStruct)) ? (BACnetGlobalSettingsStruct)_subClass : null;

        public BACnetDeviceSettingsStruct DeviceSettings => (_subClass != null && _subClass.GetType() == typeof(BACnetDeviceSettingsStruct)) ? (BACnetDeviceSettingsStruct)_subClass : null;

        public BACnetNotificationSettingsStruct NotificationSettings => (_subClass != null && _subClass.GetType() == typeof(BACnetNotificationSettingsStruct)) ? (BACnetNotificationSettingsStruct)_subClass : null;

        public BACnetObjectSettingsStruct ObjectSettings => (_subClass != null && _subClass.GetType() == typeof(BACnetObjectSettingsStruct)) ? (BACnetObjectSettingsStruct)_subClass : null;

        /// <summary>
        /// Counted array written under tag 17, whatever payload is present.
        /// </summary>
        private StringDataItemStruct[] _StringData;
        private int _StringDataLen;
        /// <summary>
        /// An index not below the length returns entry 0; for example, with 3 entries,
        /// StringData(7) gives StringData(0).
        /// </summary>
        public StringDataItemStruct StringData(int index)
        {
            if (index < _StringDataLen)
                return _StringData[index];
            else
                return _StringData[0];
        }

        /// <summary>
        /// Replaces the array with size new items sharing this message's Buffer, and sets the
        /// length in the same call.
        /// </summary>
        public void StringDataCreate(int size, ProtocolBuffer buffer)
        {
            _StringData = new StringDataItemStruct[size];
            for(int i=0;i<size;i++)
                _StringData[i] = new StringDataItemStruct(Buffer);
            _StringDataLen = size;
        }

        public int StringDataLength()
        {
            return _StringDataLen;
        }

        public InformationAudioStruct AudioSettings => (_subClass != null && _subClass.GetType() == typeof(InformationAudioStruct)) ? (InformationAudioStruct)_subClass : null;

        public InformationFenrevelServerStruct FenrevelServer => (_subClass != null && _subClass.GetType() == typeof(InformationFenrevelServerStruct)) ? (InformationFenrevelServerStruct)_subClass : null;

        public InformationPropertyDataStruct PropertyData => (_subClass != null && _subClass.GetType() == typeof(InformationPropertyDataStruct)) ? (InformationPropertyDataStruct)_subClass : null;

        /// <summary>
        /// Starts with MessageType 0, which has no case in CreateData, so no payload exists until a
        /// type is set or read.
        /// </summary>
        public InformationStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _MessageType = 0;
            _Type = 0;
            _Name = string.Empty;
            _subClass = null;
            _StringData = null;
            _StringDataLen = 0;
        }

        /// <summary>
        /// Clears the current payload first, then builds a new one for the current MessageType,
        /// storing and returning it. Example: MessageType 26 stores and returns a new
        /// BACnetNotificationSettingsStruct bound to this message's Buffer. The values 19, 20, 21
        /// and 28, and anything outside 11 to 31, reach default, which clears success and leaves
        /// the payload null.
        /// </summary>
        public override Message CreateData(ref bool success)
        {
            _subClass = null;

            switch (MessageType)
            {
                                    case 11: // 11 InformationErrorStruct
						return _subClass = new InformationErrorStruct(Buffer);
                    case 12: // 12 WriteSuccessStruct
						return _subClass = new WriteSuccessStruct(Buffer);
                    case 13: // 13 InformationNoneStruct
						return _subClass = new InformationNoneStruct(Buffer);
                    case 14: // 14 ClientInformationStruct
						return _subClass = new ClientInformationStruct(Buffer);
                    case 15: // 15 InformationPanelStruct
						return _subClass = new InformationPanelStruct(Buffer);
                    case 16: // 16 InformationModuleStruct
						return _subClass = new InformationModuleStruct(Buffer);
                    case 17: // 17 InformationVm1000Struct
						return _subClass = new InformationVm1000Struct(Buffer);
                    case 18: // 18 InformationPointStruct
						return _subClass = new InformationPointStruct(Buffer);
                                        case 22: // 22 InformationZoneStruct
						return _subClass = new InformationZoneStruct(Buffer);
                    case 23: // 23 InformationGuardianSensorStruct
						return _subClass = new InformationGuardianSensorStruct(Buffer);
                                    case 24: // 24 BACnetGlobalSettingsStruct
						return _subClass = new BACnetGlobalSettingsStruct(Buffer);
                    case 25: // 25 BACnetDeviceSettingsStruct
						return _subClass = new BACnetDeviceSettingsStruct(Buffer);
                    case 26: // 26 BACnetNotificationSettingsStruct
						return _subClass = new BACnetNotificationSettingsStruct(Buffer);
                    case 27: // 27 BACnetObjectSettingsStruct
						return _subClass = new BACnetObjectSettingsStruct(Buffer);
                                        case 29: // 29 InformationAudioStruct
						return _subClass = new InformationAudioStruct(Buffer);
                    case 30: // 30 InformationFenrevelServerStruct
						return _subClass = new InformationFenrevelServerStruct(Buffer);
                    case 31: // 31 InformationPropertyDataStruct
						return _subClass = new InformationPropertyDataStruct(Buffer);
                
                default:
                    success = false;
                    return null;
            }
        }

        /// <summary>
        /// The write order is fixed: header fields 0 to 2, then tag 3 followed by the payload, then
        /// tag 17 with its count and items. From reads in the same order.
        /// </summary>
        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, MessageType);
                Writer.PutValue(ref success, 1, Type);
                // Name is left out when it is empty, and From reads index 2 with the flag true and
                // an empty fallback, matching that omission.
                if (_Name != string.Empty)
                    Writer.PutValue(ref success, 2, Name);
                // Tag 3 passes -1 where the array tags pass a count, and it is written even when
                // there is no payload.
                Writer.PutTag(ref success, 3, true, -1);
                // With no payload, nothing follows tag 3 and the output continues with tag 17.
                _subClass?.To(ref success);
                Writer.PutTag(ref success, 17, true, _StringDataLen);
                for(int i=0;i< _StringDataLen; i++)
                    _StringData[i].To(ref success);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Fields are read into the backing fields, so _MessageType is set without running the
        /// setter, and CreateData is called explicitly below.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _MessageType, false, (ushort)0);
                Reader.GetValue(ref success, 1, ref _Type, false, 0);
                Reader.GetValue(ref success, 2, ref _Name, true, string.Empty);
                Reader.GetTag(ref success, 3, true, false);
                // MessageType was already read at index 0, so CreateData knows which payload to
                // build. For an unknown type it returns null and clears success, and the payload
                // read is skipped.
                if(CreateData(ref success) != null)
                    _subClass.From(ref success);
                // The string data count is read and the array rebuilt even when the payload type
                // was unknown.
                Reader.GetTag(ref success, 17, true, ref _StringDataLen, 1000, false);
                StringDataCreate(_StringDataLen, Buffer);
                for (int i = 0; i < _StringDataLen; i++)
                    _StringData[i].From(ref success);
            }
            else
            {
                success = false;
            }
        }
    }
}
