/*
 * Carries two byte flags, Enable and Unlimited, as message number 47. To writes them as fields 0
 * and 1, and From reads them back in the same order, each defaulting to 0.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class RemoteModeCommandStruct:Protocols.Runtime.Message
    {
        public const ushort MessageEnum = (ushort) 47;

        public const uint ProtocolVersion = 20;

        private byte _Enable;
        /// <summary>
        /// Stored as a raw byte rather than a bool, so any value from 0 to 255 is kept as given.
        /// Unlimited below works the same way.
        /// </summary>
        public byte Enable
        {
            get { return _Enable; }
            set { _Enable = value; }
        }

        private byte _Unlimited;
        public byte Unlimited
        {
            get { return _Unlimited; }
            set { _Unlimited = value; }
        }

        public RemoteModeCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _Enable = 0;
            _Unlimited = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, this.Enable);
                Writer.PutValue(ref success, 1, this.Unlimited);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._Enable, false, (byte) 0);
                Reader.GetValue(ref success, 1, ref this._Unlimited, false, (byte) 0);
            }
            else success = false;
        }
    }
}
