/*
 * Carries one command with no parameters (refresh, silence, reset, drill, control reset or
 * acknowledge) as message number 41. Its code is held in a ushort and sent as field 0.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class SimpleCommandStruct:Protocols.Runtime.Message
    {
        public enum SimpleCommandEnum
        {
            SC_REFRESH = 0,
            SC_SILENCE = 1,
            SC_RESET = 2,
            SC_DRILL = 3,
            SC_CONTROL_RESET = 4,
            SC_ACKNOWLEDGE = 5
        }

        public const ushort MessageEnum = (ushort) 41;

        public const uint ProtocolVersion = 20;

        private ushort _Command;
        public SimpleCommandEnum Command
        {
            get { return (SimpleCommandEnum) this._Command; }
            set { this._Command = (ushort) value; }
        }

        public SimpleCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero is SC_REFRESH, so a new command means refresh unless Command is set.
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
                // Codes above 5 are kept and read back as unnamed SimpleCommandEnum values.
                Reader.GetValue(ref success, 0, ref this._Command, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
