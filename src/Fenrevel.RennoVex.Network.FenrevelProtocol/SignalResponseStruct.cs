/*
 * Answers a signal request with a response code and a scope, message number 37. Each is an enum
 * stored in a ushort. To writes the code as field 0 and the scope as field 1, and From reads them
 * back in the same order.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class SignalResponseStruct:Protocols.Runtime.Message
    {
        public enum SignalResponseEnum
        {
            SR_SIGNAL_START = 0,
            SR_SIGNAL_STOP = 1,
            SR_ROUTER_STOP = 2,
            SR_ROUTER_DONE = 3
        }

        public enum SignalResponseScopeEnum
        {
            SRS_NORMAL = 0,
            SRS_CASCADE = 1
        }

        public const ushort MessageEnum = (ushort) 37;

        public const uint ProtocolVersion = 20;

        private ushort _ResponseCode;
        public SignalResponseEnum ResponseCode
        {
            get { return (SignalResponseEnum) this._ResponseCode; }
            set { this._ResponseCode = (ushort) value; }
        }

        private ushort _Scope;
        public SignalResponseScopeEnum Scope
        {
            get { return (SignalResponseScopeEnum) this._Scope; }
            set { this._Scope = (ushort) value; }
        }

        public SignalResponseStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Both start at zero, so a new response means SR_SIGNAL_START with SRS_NORMAL scope.
            _ResponseCode = 0;
            _Scope = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.ResponseCode);
                Writer.PutValue(ref success, 1, (ushort)this.Scope);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._ResponseCode, false, (ushort) 0);
                // The scope uses the same 0 and 1 split as the clear and set-normal messages.
                // Other values are kept without a check.
                Reader.GetValue(ref success, 1, ref this._Scope, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
