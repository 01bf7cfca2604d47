/*
 * Holds one named string item with a property ID and a data type byte, as an entry of
 * InformationStruct's StringData array written under tag 17. To writes the four fields under
 * indices 0 to 3, and From reads them back into the backing fields in the same order. Instances
 * come from InformationStruct.StringDataCreate, not from the CreateData switch, which has no case
 * for 28.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// StringDataItemStruct
    /// 
    /// </summary>
    public class StringDataItemStruct : Message
    {
        public const ushort MessageEnum = 28;
        public const uint ProtocolVersion = 20;

        private string _ItemName;
        public string ItemName
        {
            get => _ItemName;
            set => _ItemName = value;
        }

        private string _ItemValue;
        public string ItemValue
        {
            get => _ItemValue;
            set => _ItemValue = value;
        }

        /// <summary>
        /// A signed int; this class enforces no range or meaning on it.
        /// </summary>
        private int _PropertyID;
        public int PropertyID
        {
            get => _PropertyID;
            set => _PropertyID = value;
        }

        /// <summary>
        /// Only stored and serialized here; nothing in this class interprets the byte or uses it to
        /// convert ItemValue.
        /// </summary>
        private byte _DataType;
        public byte DataType
        {
            get => _DataType;
            set => _DataType = value;
        }

        public StringDataItemStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _ItemName = string.Empty;
            _ItemValue = string.Empty;
            _PropertyID = 0;
            _DataType = 0;
        }

        /// <summary>
        /// Writes every field unconditionally, including empty strings and zeros.
        /// </summary>
        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, ItemName);
                Writer.PutValue(ref success, 1, ItemValue);
                Writer.PutValue(ref success, 2, PropertyID);
                Writer.PutValue(ref success, 3, DataType);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// The index order must stay aligned with To; the (byte)0 fallback matches the byte field
        /// at index 3.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _ItemName, false, "");
                Reader.GetValue(ref success, 1, ref _ItemValue, false, "");
                Reader.GetValue(ref success, 2, ref _PropertyID, false, 0);
                Reader.GetValue(ref success, 3, ref _DataType, false, (byte)0);
            }
            else
            {
                success = false;
            }
        }
    }
}
