/*
 * Pairs each object list entry with its information for batch requests and replies. Data is null
 * when a reply's item and object counts differ, leaving only Code.
 */
using System.Collections.Generic;

namespace Fenrevel.RennoVex.Network.Client
{
    public sealed class MultipleInformationItem
    {
        public ObjectListEntry ObjectItem { get; set; }
        public Information InformationItem { get; set; }
    }

    public sealed class MultipleInformation
    {
        public FenrevelProtocol.MultipleInformationResponseStruct.ObjectListErrorResponseEnum Code { get; set; }
        public List<MultipleInformationItem> Data { get; set; }
    }
}
