/*
 * Holds one address, name and value, all as strings, as an entry of the Items array in
 * InformationPropertyDataStruct. To writes the three fields under indices 0 to 2, and From reads
 * them back into the backing fields in that order. Values stay as text, with no typed conversion
 * in this class.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationPropertyDataItemStruct
    /// 
    /// </summary>
    public class InformationPropertyDataItemStruct : Message
    {
        /// <summary>
        /// 32 has no case in InformationStruct.CreateData; instances are created by
        /// InformationPropertyDataStruct.ItemsCreate instead.
        /// </summary>
        public const ushort MessageEnum = 32;
        public const uint ProtocolVersion = 20;

        private string _Address;
        public string Address
        {
            get => _Address;
            set => _Address = value;
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        private string _Value;
        public string Value
        {
            get => _Value;
            set => _Value = value;
        }

        public InformationPropertyDataItemStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _Address = string.Empty;
            _Name = string.Empty;
            _Value = string.Empty;
        }

        /// <summary>
        /// Writes all three strings unconditionally, empty ones included.
        /// </summary>
        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, Address);
                Writer.PutValue(ref success, 1, Name);
                Writer.PutValue(ref success, 2, Value);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// The index order must match To.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _Address, false, "");
                Reader.GetValue(ref success, 1, ref _Name, false, "");
                Reader.GetValue(ref success, 2, ref _Value, false, "");
            }
            else
            {
                success = false;
            }
        }
    }
}
