/*
 * Asks for signals with a single request code, message number 36, written and read as ushort field
 * 0. The enum has one member, SR_SIGNAL_REQUEST, equal to 0. The constructor also sets 0, so a
 * fresh instance already holds that code.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class SignalRequestStruct:Protocols.Runtime.Message
    {
        public enum SignalRequestEnum
        {
            SR_SIGNAL_REQUEST = 0
        }

        public const ushort MessageEnum = (ushort) 36;

        public const uint ProtocolVersion = 20;

        private ushort _RequestCode;
        public SignalRequestEnum RequestCode
        {
            get { return (SignalRequestEnum) this._RequestCode; }
            set { this._RequestCode = (ushort) value; }
        }

        public SignalRequestStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _RequestCode = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.RequestCode);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // Any other ushort read here is kept and appears as an unnamed SignalRequestEnum
                // value.
                Reader.GetValue(ref success, 0, ref this._RequestCode, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
