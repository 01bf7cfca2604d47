/*
 * Holds the variable-length list of property entries that InformationStruct.CreateData builds for
 * MessageType 31. To writes a tag at index 0 with the entry count, followed by each entry's own
 * fields. From reads the count, rebuilds the array through ItemsCreate and fills every entry in
 * order. ItemsCreate sets the array and its length together, so it has to run before Items is
 * used.
 */
using Fenrevel.RennoVex.Protocols.Runtime;
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationPropertyDataStruct
    /// 
    /// </summary>
    public class InformationPropertyDataStruct : Message
    {
        public const ushort MessageEnum = 31;
        public const uint ProtocolVersion = 20;

        private InformationPropertyDataItemStruct[] _Items;
        private int _ItemsLen;
        /// <summary>
        /// An out-of-range index returns entry 0; for example, with 2 entries, Items(4) gives the
        /// same object as Items(0).
        /// </summary>
        public InformationPropertyDataItemStruct Items(int index)
        {
            if (index < _ItemsLen)
                return _Items[index];
            else
                return _Items[0];
        }

        /// <summary>
        /// Discards any previous entries; each new item shares this message's Buffer.
        /// </summary>
        public void ItemsCreate(int size, ProtocolBuffer buffer)
        {
            _Items = new InformationPropertyDataItemStruct[size];
            for(int i=0;i<size;i++)
                _Items[i] = new InformationPropertyDataItemStruct(Buffer);
            _ItemsLen = size;
        }

        public int ItemsLength()
        {
            return _ItemsLen;
        }

        public InformationPropertyDataStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _Items = null;
            _ItemsLen = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutTag(ref success, 0, true, _ItemsLen);
                for(int i=0;i< _ItemsLen; i++)
                    _Items[i].To(ref success);
            }
            else
            {
                success = false;
            }
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // The count is read before ItemsCreate, so the array has exactly as many entries
                // as the loop below reads.
                Reader.GetTag(ref success, 0, true, ref _ItemsLen, 1000, false);
                ItemsCreate(_ItemsLen, Buffer);
                for (int i = 0; i < _ItemsLen; i++)
                    _Items[i].From(ref success);
            }
            else
            {
                success = false;
            }
        }
    }
}
