/*
 * Describes one signal on an object, message number 35: the object's type and name, the signal's
 * type, id, name and time, and three byte flags. To writes all nine values as fields 0 through 8,
 * and From reads them back in that exact order, with each field number bound to one value. The
 * time is written without any condition, unlike in AckCommandStruct, and every field is read with
 * false as the fourth argument.
 */
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    public class SignalStruct:Protocols.Runtime.Message
    {
        public const ushort MessageEnum = (ushort) 35;

        public const uint ProtocolVersion = 20;

        private uint _ObjectType;
        public uint ObjectType
        {
            get { return _ObjectType; }
            set { _ObjectType = value; }
        }

        private string _ObjectName;
        public string ObjectName
        {
            get { return _ObjectName; }
            set { _ObjectName = value; }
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

        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; }
        }

        private DateTime _SignalTime;
        public DateTime SignalTime
        {
            get { return _SignalTime; }
            set { _SignalTime = value; }
        }

        private byte _OffNormal;
        /// <summary>
        /// This flag and the two below are raw bytes, so any value from 0 to 255 is kept, not just
        /// 0 and 1.
        /// </summary>
        public byte OffNormal
        {
            get { return _OffNormal; }
            set { _OffNormal = value; }
        }

        private byte _PanelAck;
        public byte PanelAck
        {
            get { return _PanelAck; }
            set { _PanelAck = value; }
        }

        private byte _InWalkTest;
        public byte InWalkTest
        {
            get { return _InWalkTest; }
            set { _InWalkTest = value; }
        }

        /// <summary>
        /// Strings start empty and the time starts at zero ticks, so every field has a value before
        /// To or From runs.
        /// </summary>
        public SignalStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _ObjectType = 0;
            _ObjectName = string.Empty;
            _SignalType = 0;
            _SignalId = string.Empty;
            _SignalName = string.Empty;
            _SignalTime = DateTime.FromBinary(0);
            _OffNormal = 0;
            _PanelAck = 0;
            _InWalkTest = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, this.ObjectType);
                Writer.PutValue(ref success, 1, this.ObjectName);
                Writer.PutValue(ref success, 2, this.SignalType);
                Writer.PutValue(ref success, 3, this.SignalId);
                Writer.PutValue(ref success, 4, this.SignalName);
                // The time is written even at zero ticks. AckCommandStruct, by contrast, leaves a
                // zero-tick time out.
                Writer.PutValue(ref success, 5, this.SignalTime);
                Writer.PutValue(ref success, 6, this.OffNormal);
                Writer.PutValue(ref success, 7, this.PanelAck);
                Writer.PutValue(ref success, 8, this.InWalkTest);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                // Field numbers here must match To one for one. Renumbering only one side would
                // pair values with the wrong fields.
                Reader.GetValue(ref success, 0, ref this._ObjectType, false, (uint) 0);
                Reader.GetValue(ref success, 1, ref this._ObjectName, false, "");
                Reader.GetValue(ref success, 2, ref this._SignalType, false, (uint) 0);
                Reader.GetValue(ref success, 3, ref this._SignalId, false, "");
                Reader.GetValue(ref success, 4, ref this._SignalName, false, "");
                // The default passed here is DateTime.Now, evaluated at the moment of the read
                // rather than the constructor's zero-tick value, so it differs from call to call.
                Reader.GetValue(ref success, 5, ref this._SignalTime, false, DateTime.Now);
                Reader.GetValue(ref success, 6, ref this._OffNormal, false, (byte) 0);
                Reader.GetValue(ref success, 7, ref this._PanelAck, false, (byte) 0);
                Reader.GetValue(ref success, 8, ref this._InWalkTest, false, (byte) 0);
            }
            else success = false;
        }
    }
}
