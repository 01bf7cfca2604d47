/*
 * Sends one key code, message number 48, held in a ushort and written and read as field 0. The
 * enum names twenty keys numbered 0 to 19: ten digits, then Enter, Escape, Silence, Drill, Reset
 * and Acknowledge, then four arrow keys.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class RemoteKeypressCommandStruct:Protocols.Runtime.Message
    {
        public enum KeyPressEnum
        {
            KP_ZERO = 0,
            KP_ONE = 1,
            KP_TWO = 2,
            KP_THREE = 3,
            KP_FOUR = 4,
            KP_FIVE = 5,
            KP_SIX = 6,
            KP_SEVEN = 7,
            KP_EIGHT = 8,
            KP_NINE = 9,
            KP_ENTER = 10,
            KP_ESCAPE = 11,
            KP_SILENCE = 12,
            KP_DRILL = 13,
            KP_RESET = 14,
            KP_ACKNOWLEDGE = 15,
            KP_UP = 16,
            KP_LEFT = 17,
            KP_RIGHT = 18,
            KP_DOWN = 19
        }

        public const ushort MessageEnum = (ushort) 48;

        public const uint ProtocolVersion = 20;

        private ushort _Key;
        public KeyPressEnum Key
        {
            get { return (KeyPressEnum) this._Key; }
            set { this._Key = (ushort) value; }
        }

        public RemoteKeypressCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Zero is KP_ZERO, so a key that was never set sends the digit zero rather than no
            // key.
            _Key = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Key);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // No range check follows the read. A code such as 25 is kept and read back as an
                // unnamed KeyPressEnum value.
                Reader.GetValue(ref success, 0, ref this._Key, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
