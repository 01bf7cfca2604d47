/*
 * Asks for one signal, named by its type and id, to be cleared, with a normal or cascading scope,
 * as message number 39. The scope enum is kept in a ushort. The three values travel as fields 0, 1
 * and 2, in the same order in To and From.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class SignalClearStruct:Protocols.Runtime.Message
    {
        public enum SignalClearScopeEnum
        {
            SCS_NORMAL = 0,
            SCS_CASCADE = 1
        }

        public const ushort MessageEnum = (ushort) 39;

        public const uint ProtocolVersion = 20;

        private ushort _Scope;
        public SignalClearScopeEnum Scope
        {
            get { return (SignalClearScopeEnum) this._Scope; }
            set { this._Scope = (ushort) value; }
        }

        private uint _SignalType;
        public uint SignalType
        {
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        private string _SignalId;
        public string SignalId
        {
            get { return _SignalId; }
            set { _SignalId = value; }
        }

        public SignalClearStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _Scope = 0;
            _SignalType = 0;
            // The id starts non-null, so SignalId can be used before From runs.
            _SignalId = string.Empty;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Scope);
                Writer.PutValue(ref success, 1, this.SignalType);
                Writer.PutValue(ref success, 2, this.SignalId);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // The scope is read as a raw ushort. Values other than 0 and 1 are kept and appear
                // as unnamed SignalClearScopeEnum values.
                Reader.GetValue(ref success, 0, ref this._Scope, false, (ushort) 0);
                Reader.GetValue(ref success, 1, ref this._SignalType, false, (uint) 0);
                Reader.GetValue(ref success, 2, ref this._SignalId, false, "");
            }
            else success = false;
        }
    }
}
