/*
 * Defines a single-bit audio pattern flag and the point entry stored in device records: a
 * fixed-length name, byte-wide function and flags, and two ushort zone-assignment values, always
 * read and written in that order.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags]
    public enum AudioPatternFlags : byte
    {
        /// <summary>
        /// Only the high bit, 0x80, is defined.
        /// </summary>
        Used = 0x80
    }
}

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1
{
    /// <summary>
    /// Plain pass-through properties; the Led16 and Rly5 records hold fixed-count arrays of these.
    /// </summary>
    internal sealed class PointData : IFlashSerializable
    {
        private string _name;
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        private PadDevicePointFunction _function;
        public PadDevicePointFunction Function
        {
            get => _function;
            set => _function = value;
        }

        private PointDataFlags _flags;
        public PointDataFlags Flags
        {
            get => _flags;
            set => _flags = value;
        }

        private ushort _zoneAssignmentCount;
        public ushort ZoneAssignmentCount
        {
            get => _zoneAssignmentCount;
            set => _zoneAssignmentCount = value;
        }

        private ushort _zoneAssignmentIndex;
        public ushort ZoneAssignmentIndex
        {
            get => _zoneAssignmentIndex;
            set => _zoneAssignmentIndex = value;
        }

        public void Serialize(Stream stream)
        {
            // PanelFlash.PointData is the outer type holding the text length, since bare PointData
            // is this class. Deserialize reads the same five fields in this order, so changing one
            // side misaligns every field after it.
            Structure.SerializeString(stream, _name, PanelFlash.PointData.StandardTextLength);
            Structure.SerializeInt(stream, _function, typeof(byte));
            Structure.SerializeInt(stream, _flags, typeof(byte));
            // The two zone-assignment values are ushorts, so each ranges 0 to 65535.
            Structure.SerializeInt(stream, _zoneAssignmentCount, typeof(ushort));
            Structure.SerializeInt(stream, _zoneAssignmentIndex, typeof(ushort));
        }

        public void Deserialize(Stream stream)
        {
            _name = Structure.DeserializeString(stream, PanelFlash.PointData.StandardTextLength);
            _function = Structure.DeserializeInt<PadDevicePointFunction>(stream, typeof(byte));
            _flags = Structure.DeserializeInt<PointDataFlags>(stream, typeof(byte));
            _zoneAssignmentCount = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _zoneAssignmentIndex = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }
    }
}
