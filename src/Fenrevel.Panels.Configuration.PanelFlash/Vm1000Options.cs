/*
 * Holds the VM1000 unit's options: mask, priority, two gain bytes, link flags, a paging timeout, a
 * nested Ethernet block and a reserved block. Serialize writes them in that order, and Deserialize
 * reads them in the same order, creating a new Ethernet object on the way. The Ethernet block is
 * written inline, so its size decides where the reserved block starts.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class Vm1000Options : IFlashSerializable
    {
        #region Internal Structure of the variables

        /// <summary>
        /// Count of uint elements in the reserved block, used on both write and read.
        /// </summary>
        public static readonly int ReservedSize = 10;

        /// <summary>
        /// The flag enum is written and read with the byte width, so it occupies one byte slot in
        /// the layout.
        /// </summary>
        private Sb24Flags _mask;
        private byte _priority;
        private byte _microphoneGain;
        private byte _auxGain;
        private VlinkClassAFlags _vlinkClassA;
        private ushort _pagingTimeout;
        /// <summary>
        /// A nested object that is serialized inline. It must be non-null before Serialize.
        /// </summary>
        private Vm1000EthernetOptions _ethernet;
        private uint[] _reservedBytes;

        #endregion

        #region External Properties of Elements

        public Sb24Flags Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public byte Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public byte MicrophoneGain
        {
            get { return _microphoneGain; }
            set { _microphoneGain = value; }
        }

        public byte AuxGain
        {
            get { return _auxGain; }
            set { _auxGain = value; }
        }

        public VlinkClassAFlags VlinkClassA
        {
            get { return _vlinkClassA; }
            set { _vlinkClassA = value; }
        }

        public ushort PagingTimeout
        {
            get { return _pagingTimeout; }
            set { _pagingTimeout = value; }
        }

        public Vm1000EthernetOptions Ethernet
        {
            get { return _ethernet; }
            set { _ethernet = value; }
        }

        public uint[] ReservedBytes
        {
            get { return _reservedBytes; }
            set { _reservedBytes = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        /// <summary>
        /// Each write mirrors the matching read in Deserialize. Reordering either one breaks
        /// round-tripping.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Structure.SerializeInt(stream, _mask, typeof (byte));
            Structure.SerializeInt(stream, _priority, typeof (byte));
            Structure.SerializeInt(stream, _microphoneGain, typeof (byte));
            Structure.SerializeInt(stream, _auxGain, typeof (byte));
            Structure.SerializeInt(stream, _vlinkClassA, typeof (byte));
            Structure.SerializeInt(stream, _pagingTimeout, typeof (ushort));
            // The Ethernet fields go out here, between the paging timeout and the reserved block.
            _ethernet.Serialize(stream);
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof (uint));
        }

        public void Deserialize(Stream stream)
        {
            _mask = Structure.DeserializeInt<Sb24Flags>(stream, typeof (byte));
            _priority = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _microphoneGain = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _auxGain = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _vlinkClassA = Structure.DeserializeInt<VlinkClassAFlags>(stream, typeof (byte));
            _pagingTimeout = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            // A new Ethernet instance is created, so an instance obtained earlier through the
            // Ethernet property is left unchanged.
            _ethernet = new Vm1000EthernetOptions();
            _ethernet.Deserialize(stream);
            _reservedBytes = Structure.DeserializeIntArray<uint>(stream, ReservedSize, typeof (uint));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion
    }
}
