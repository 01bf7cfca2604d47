/*
 * Carries one administrative command as message 46. The command is stored as a ushort and exposed
 * through an enum. To writes it as field 0, and From reads field 0 back into the same field.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class AdminStruct:Protocols.Runtime.Message
    {
        /// <summary>
        /// Administrative command, message 46; AC_ACCEPT_INVALID_NODES is the only defined value.
        /// </summary>
        public enum AdminCommandEnum
        {
            AC_ACCEPT_INVALID_NODES = 0,
            AC_RESTART = 1
        }

        public const ushort MessageEnum = (ushort) 46;

        public const uint ProtocolVersion = 20;

        /// <summary>
        /// Held as a ushort to match the wire width. The enum casts pass any value through
        /// unchanged, including codes with no enum name.
        /// </summary>
        private ushort _Command;
        public AdminCommandEnum Command
        {
            get { return (AdminCommandEnum) this._Command; }
            set { this._Command = (ushort) value; }
        }

        public AdminStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            // Starts as 0, AC_ACCEPT_INVALID_NODES, until Command is set or From runs.
            _Command = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                // Field 0 carries the command; for example, AC_RESTART goes out as 1.
                Writer.PutValue(ref success, 0, (ushort)this.Command);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // A missing field decodes as 0, which is that single command.
                Reader.GetValue(ref success, 0, ref this._Command, false, (ushort) 0);
            }
            else success = false;
        }
    }
}
