/*
 * Describes a command aimed at a set of zones, message number 42. It holds a command code, an
 * off-normal byte and a variable-length array of uint zone values. The array and its length are
 * kept in separate fields and set together by ZonesCreate. The indexed accessors use the stored
 * length, not the array, as their bound.
 */
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <parent>CommandStruct</parent>
    public class PointCommandStruct:Protocols.Runtime.Message
    {
        public enum PointCommandEnum
        {
            PC_DISABLE = 0,
            PC_ACTIVATE = 1,
            PC_ZONE_DISABLE_INPUTS = 2,
            PC_ZONE_DISABLE_OUTPUTS = 3,
            PC_ZONE_DISABLE_ALL = 4,
            PC_PERSISTENT_ACTIVATE = 5,
            PC_MANUAL_OPEN_ON = 6,
            PC_MANUAL_CLOSED_OFF = 7,
            PC_MANUAL_OVERRIDE = 8,
            PC_BYPASS = 9,
            PC_UNBYPASS = 10,
            PC_OUT_OF_SERVICE = 11
        }

        public const ushort MessageEnum = (ushort) 42;

        public const uint ProtocolVersion = 20;

        private ushort _Command;
        public PointCommandEnum Command
        {
            get { return (PointCommandEnum) this._Command; }
            set { this._Command = (ushort) value; }
        }

        private byte _OffNormal;
        public byte OffNormal
        {
            get { return _OffNormal; }
            set { _OffNormal = value; }
        }

        private uint[] _Zones;
        /// <summary>
        /// Reads at or past the current length return 0 instead of throwing. Example: after
        /// ZonesCreate(3) and Zones(1, 7), Zones(1) gives 7 and Zones(3) gives 0.
        /// </summary>
        public uint Zones(int index)
        {
            if(index < _ZonesLen)
            {
                return _Zones[index];
            }
            return 0;
        }

        /// <summary>
        /// Writes at or past the length are ignored, so Zones(3, 5) on a three-element array
        /// changes nothing.
        /// </summary>
        public void Zones(int index, uint value)
        {
            if (index < _ZonesLen)
            {
                _Zones[index] = value;
            }
        }

        /// <summary>
        /// Tracks the size of _Zones. It stays 0 until ZonesCreate runs, so before then every read
        /// returns 0 and every write is ignored.
        /// </summary>
        private int _ZonesLen;
        /// <summary>
        /// Replaces the array with a new zero-filled one and discards the earlier values. A
        /// negative size throws OverflowException when the array is allocated.
        /// </summary>
        public void ZonesCreate(int size)
        {
            _Zones = new uint[size];
            _ZonesLen = size;
        }

        public int ZonesLength()
        {
            return _ZonesLen;
        }

        public PointCommandStruct(Protocols.Runtime.ProtocolBuffer buffer):base(buffer)
        {
            _Command = 0;
            _OffNormal = 0;
            _Zones = null;
            _ZonesLen = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, (ushort)this.Command);
                Writer.PutValue(ref success, 1, this.OffNormal);
                Writer.PutValue(ref success, 2, this._Zones, this._ZonesLen);
            }
            else success = false;
        }

        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref this._Command, false, (ushort) 0);
                Reader.GetValue(ref success, 1, ref this._OffNormal, false, (byte) 0);
                // The array and its length are both passed by ref, so the reader can set them
                // together and keep them consistent for the accessors above.
                Reader.GetValue(ref success, 2, ref _Zones, ref _ZonesLen, 1500, false, (uint) 0);
            }
            else success = false;
        }
    }
}
