/*
 * Returns an error code together with two nested lists, objects and information items, as message
 * number 33. Both lists are created once in the constructor on the same buffer and exposed
 * read-only, so callers fill the existing instances rather than replace them. To writes the error
 * as field 0, then tag 1 and the object list, then tag 2 and the item list. From reads back in
 * that exact order and lets each list read its own contents.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class MultipleInformationResponseStruct : Protocols.Runtime.Message
    {
        public enum ObjectListErrorResponseEnum
        {
            DER_NONE = 0,
            DER_NODB = 1,
            DER_NOTSUPPORTED = 2,
            DER_INVALIDURI = 3
        }

        public const ushort MessageEnum = (ushort) 33;

        public const uint ProtocolVersion = 20;

        private ushort _Error;
        public ObjectListErrorResponseEnum Error
        {
            get { return (ObjectListErrorResponseEnum) this._Error; }
            set { this._Error = (ushort) value; }
        }

        private ObjectListResponseStruct _Objects;
        public ObjectListResponseStruct Objects
        {
            get { return _Objects; }
        }

        private InformationListResponseStruct _Items;
        public InformationListResponseStruct Items
        {
            get { return _Items; }
        }

        public MultipleInformationResponseStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero is DER_NONE, so a new response starts with no error.
            _Error = 0;
            _Objects = new ObjectListResponseStruct(buffer);
            // Both nested lists share this message's buffer and exist from construction, so From
            // can call them without a null check.
            _Items = new InformationListResponseStruct(buffer);
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Error);
                Writer.PutTag(ref success, 1, true);
                this.Objects?.To(ref success);

                Writer.PutTag(ref success, 2, true);
                this.Items?.To(ref success);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._Error, false, (ushort) 0);
                Reader.GetTag(ref success, 1, true);
                // The order here must mirror To: the object list comes after tag 1 and the item
                // list after tag 2.
                this._Objects.From(ref success);

                Reader.GetTag(ref success, 2, true);
                this._Items.From(ref success);
            }
            else success = false;
        }
    }
}
