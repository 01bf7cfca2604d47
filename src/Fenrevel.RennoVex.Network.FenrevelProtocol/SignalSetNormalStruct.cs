/*
 * Carries only a scope, normal or cascading, as message number 38. It is stored in a ushort and
 * sent as field 0.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class SignalSetNormalStruct:Protocols.Runtime.Message
    {
        public enum SignalSetNormalScopeEnum
        {
            SSNS_NORMAL = 0,
            SSNS_CASCADE = 1
        }

        public const ushort MessageEnum = (ushort) 38;

        public const uint ProtocolVersion = 20;

        private ushort _Scope;
        public SignalSetNormalScopeEnum Scope
        {
            get { return (SignalSetNormalScopeEnum) this._Scope; }
            set { this._Scope = (ushort) value; }
        }

        public SignalSetNormalStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero is SSNS_NORMAL, which stays the scope until one is set.
            _Scope = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Scope);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // Values outside 0 and 1 are kept and appear as unnamed SignalSetNormalScopeEnum
                // values.
                Reader.GetValue(ref success, 0, ref this._Scope, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
