/*
 * Serializes an object's name, type, instance, description and notification class as the payload
 * that InformationStruct.CreateData creates for MessageType 27. To writes these fields under
 * indices 0 through 4, and From reads the same indices back into the backing fields. Both methods
 * must keep the same index for each field. The same five fields, with the same indices, lead the
 * device and notification settings payloads.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// BACnetObjectSettingsStruct
    /// 
    /// </summary>
    public class BACnetObjectSettingsStruct : Message
    {
        public const ushort MessageEnum = 27;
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

        /// <summary>
        /// Strings start empty and numbers start at zero, so a fresh instance serializes without
        /// nulls.
        /// </summary>
        public BACnetObjectSettingsStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _ObjectName = string.Empty;
            _ObjectType = 0;
            _ObjectInstance = 0;
            _Description = string.Empty;
            _NotificationClass = 0;
        }

        /// <summary>
        /// Writes every field unconditionally, so empty strings and zero values still appear in the
        /// output.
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
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Fills the backing fields by reference, so the setters do not run during a read.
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
            }
            else
            {
                success = false;
            }
        }
    }
}
