/*
 * Carries an acknowledgement of one signal, identified by its type, time and id, as the payload
 * CommandStruct builds for message number 43. To writes the three values as fields 0, 1 and 2
 * through Writer, and From reads them back in the same order through Reader. One success flag is
 * passed by reference through every call.
 */
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class AckCommandStruct:Protocols.Runtime.Message
    {
        public const ushort MessageEnum = (ushort) 43;

        public const uint ProtocolVersion = 20;

        private uint _SignalType;
        public uint SignalType
        {
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        private DateTime _SignalTime;
        public DateTime SignalTime
        {
            get { return _SignalTime; }
            set { _SignalTime = value; }
        }

        private string _SignalId;
        public string SignalId
        {
            get { return _SignalId; }
            set { _SignalId = value; }
        }

        public AckCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _SignalType = 0;
            // DateTime.FromBinary(0) has zero ticks and serves as the unset time. To compares
            // against it to decide whether field 1 is written.
            _SignalTime = DateTime.FromBinary(0);
            _SignalId = string.Empty;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, this.SignalType);
                // Field 1 is left out while the time equals the zero-tick value. DateTime equality
                // compares ticks only, so a zero-tick time of any Kind counts as unset.
                if (this._SignalTime != DateTime.FromBinary(0)) Writer.PutValue(ref success, 1, this.SignalTime);
                Writer.PutValue(ref success, 2, this.SignalId);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._SignalType, false, (uint) 0);
                // This is the only field here read with true as the fourth argument, which matches
                // the conditional write in To.
                Reader.GetValue(ref success, 1, ref this._SignalTime, true, DateTime.FromBinary(0));
                Reader.GetValue(ref success, 2, ref this._SignalId, false, "");
            }
            else success = false;
        }
    }
}
