/*
 * Turns smoke control on or off with one command code, message number 49. The code is stored in a
 * ushort and sent as field 0.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class SmokeControlEnableCommandStruct:Protocols.Runtime.Message
    {
        /// <summary>
        /// This nested enum shares its name with SimpleCommandStruct.SimpleCommandEnum but is a
        /// separate type. Values of one do not convert implicitly to the other.
        /// </summary>
        public enum SimpleCommandEnum
        {
            SC_DISABLE = 0,
            SC_ENABLE = 1
        }

        public const ushort MessageEnum = (ushort) 49;

        public const uint ProtocolVersion = 20;

        private ushort _Command;
        public SimpleCommandEnum Command
        {
            get { return (SimpleCommandEnum) this._Command; }
            set { this._Command = (ushort) value; }
        }

        public SmokeControlEnableCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero is SC_DISABLE, so a new command disables until Command is set.
            _Command = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Command);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // Codes other than 0 and 1 are kept and appear as unnamed values of this enum.
                Reader.GetValue(ref success, 0, ref this._Command, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
