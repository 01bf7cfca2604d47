/*
 * Carries a list of InformationStruct records as one message. To writes a tag at index 0 carrying
 * the count, then each record in turn. From reads that count, allocates that many fresh records
 * and fills each one from the buffer. InformationInfoCreate is the only method that sets the array
 * and its length together, so a caller building a response must call it before using
 * InformationInfo.
 */
using Fenrevel.RennoVex.Protocols.Runtime;
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationListResponseStruct
    /// 
    /// </summary>
    public class InformationListResponseStruct : Message
    {
        public const ushort MessageEnum = 34;
        public const uint ProtocolVersion = 20;

        private InformationStruct[] _InformationInfo;
        private int _InformationInfoLen;
        /// <summary>
        /// Any index not below the length returns element 0 instead; for example, with 3 entries,
        /// index 5 yields the first entry. Before InformationInfoCreate runs, the array is null.
        /// </summary>
        public InformationStruct InformationInfo(int index)
        {
            if (index < _InformationInfoLen)
                return _InformationInfo[index];
            else
                return _InformationInfo[0];
        }

        /// <summary>
        /// Replaces any existing array with size new records bound to this message's Buffer. A size
        /// of 0 gives an empty array and a length of 0.
        /// </summary>
        public void InformationInfoCreate(int size, ProtocolBuffer buffer)
        {
            _InformationInfo = new InformationStruct[size];
            for(int i=0;i<size;i++)
                _InformationInfo[i] = new InformationStruct(Buffer);
            _InformationInfoLen = size;
        }

        public int InformationInfoLength()
        {
            return _InformationInfoLen;
        }

        public InformationListResponseStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _InformationInfo = null;
            _InformationInfoLen = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                // The count goes into the tag so that From knows how many records follow it.
                Writer.PutTag(ref success, 0, true, _InformationInfoLen);
                for(int i=0;i< _InformationInfoLen; i++)
                    _InformationInfo[i].To(ref success);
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
                // Reads the count into _InformationInfoLen, passing 100000 where PropertyData and
                // StringData pass 1000.
                Reader.GetTag(ref success, 0, true, ref _InformationInfoLen, 100000, false);
                // Allocation must come after the count is read and before the loop, because the
                // loop indexes into the new array.
                InformationInfoCreate(_InformationInfoLen, Buffer);
                for (int i = 0; i < _InformationInfoLen; i++)
                    _InformationInfo[i].From(ref success);
            }
            else
            {
                success = false;
            }
        }
    }
}
