/*
 * Describes one voice zone: a parent zone number, flags, an audio pattern number and a reserved
 * block. They are written and read in that order with fixed widths. VoiceZoneOptions holds these
 * entries in a fixed-count array.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class VoiceZone : IFlashSerializable
    {
        #region Structure of the variables

        /// <summary>
        /// Number of uint elements in the reserved block.
        /// </summary>
        public static readonly int ReservedSize = 10;

        /// <summary>
        /// The first field in the layout.
        /// </summary>
        private ushort _parentZone;
        private VoiceZoneFlags _flags;
        private ushort _audioPattern;
        private uint[] _reservedBytes;

        #endregion

        #region Properties of Elements

        public ushort ParentZone
        {
            get { return _parentZone; }
            set { _parentZone = value; }
        }

        public VoiceZoneFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public ushort AudioPattern
        {
            get { return _audioPattern; }
            set { _audioPattern = value; }
        }

        public uint[] ReservedBytes
        {
            get { return _reservedBytes; }
            set { _reservedBytes = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        /// <summary>
        /// The three ushort fields are followed by the reserved block. Deserialize reads them in
        /// the same order.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Structure.SerializeInt(stream, _parentZone, typeof (ushort));
            Structure.SerializeInt(stream, _flags, typeof (ushort));
            Structure.SerializeInt(stream, _audioPattern, typeof (ushort));
            // Writes ReservedSize elements of uint width, using the constant rather than the
            // array's Length.
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof (uint));
        }

        public void Deserialize(Stream stream)
        {
            _parentZone = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            _flags = Structure.DeserializeInt<VoiceZoneFlags>(stream, typeof (ushort));
            _audioPattern = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            // Reads back exactly ReservedSize uint elements into a new array.
            _reservedBytes = Structure.DeserializeIntArray<uint>(stream, ReservedSize, typeof (uint));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion
    }
}
