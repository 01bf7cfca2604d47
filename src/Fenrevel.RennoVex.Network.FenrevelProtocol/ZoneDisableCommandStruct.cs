/*
 * Carries three byte flags, Disable, Inputs and Outputs, as message number 44. To writes them as
 * fields 0, 1 and 2, and From reads them back in that order with a default of 0 each. The three
 * positions must therefore stay aligned between the two methods.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class ZoneDisableCommandStruct:Protocols.Runtime.Message
    {
        public const ushort MessageEnum = (ushort) 44;

        public const uint ProtocolVersion = 20;

        private byte _Disable;
        /// <summary>
        /// Raw bytes rather than bools: any value from 0 to 255 is stored as given, and the same
        /// holds for Inputs and Outputs.
        /// </summary>
        public byte Disable
        {
            get { return _Disable; }
            set { _Disable = value; }
        }

        private byte _Inputs;
        public byte Inputs
        {
            get { return _Inputs; }
            set { _Inputs = value; }
        }

        private byte _Outputs;
        public byte Outputs
        {
            get { return _Outputs; }
            set { _Outputs = value; }
        }

        public ZoneDisableCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _Disable = 0;
            _Inputs = 0;
            _Outputs = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, this.Disable);
                Writer.PutValue(ref success, 1, this.Inputs);
                Writer.PutValue(ref success, 2, this.Outputs);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._Disable, false, (byte) 0);
                Reader.GetValue(ref success, 1, ref this._Inputs, false, (byte) 0);
                Reader.GetValue(ref success, 2, ref this._Outputs, false, (byte) 0);
            }
            else success = false;
        }
    }
}
