/*
 * Defines one device point as a fixed-layout flash entry: a name, address and sub-address, type,
 * function, flags, and a zone assignment count and index. Serialize writes these in declaration
 * order and Deserialize reads them in the same order, handling the three enum fields with one-byte
 * width. Device records such as PowerSupply and Psk1000 store arrays of these behind their device
 * header. PseudoPointData reuses StandardTextLength for its own name field.
 */
using System;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Point definition.
    /// </summary>
    public sealed class PointData :
        IFlashSerializable
    {
        /// <summary>
        /// Length of standard text.
        /// </summary>
        public static readonly int StandardTextLength = 21;
        /// <summary>
        /// Written with the fixed length StandardTextLength (21).
        /// </summary>
        private string _name;

        /// <summary>
        /// Name of point.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private byte _address;

        /// <summary>
        /// Point address.
        /// </summary>
        public byte Address
        {
            get { return _address; }
            set { _address = value; }
        }

        private byte _subAddress;

        /// <summary>
        /// Point sub-address.
        /// </summary>
        public byte SubAddress
        {
            get { return _subAddress; }
            set { _subAddress = value; }
        }

        /// <summary>
        /// Type, function and flags are enums, but each is written and read with one-byte width.
        /// </summary>
        private PadDevicePointType _pointType;

        /// <summary>
        /// Point type.
        /// </summary>
        public PadDevicePointType PointType
        {
            get { return _pointType; }
            set { _pointType = value; }
        }

        private PadDevicePointFunction _function;

        /// <summary>
        /// Function.
        /// </summary>
        public PadDevicePointFunction Function
        {
            get { return _function; }
            set { _function = value; }
        }

        private PointDataFlags _flags;

        /// <summary>
        /// Point flags.
        /// </summary>
        public PointDataFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Count and index use ushort width and are the last two fields of the entry.
        /// </summary>
        private ushort _zoneAssignmentCount;

        /// <summary>
        /// Zone assignment count.
        /// </summary>
        public ushort ZoneAssignmentCount
        {
            get { return _zoneAssignmentCount; }
            set { _zoneAssignmentCount = value; }
        }

        private ushort _zoneAssignmentIndex;

        /// <summary>
        /// Zone assignment list index.
        /// </summary>
        public ushort ZoneAssignmentIndex
        {
            get { return _zoneAssignmentIndex; }
            set { _zoneAssignmentIndex = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            // The name comes first, so every later field's offset depends on StandardTextLength.
            Structure.SerializeString(stream, _name, StandardTextLength);

            Structure.SerializeInt(stream, _address, typeof(byte));
            Structure.SerializeInt(stream, _subAddress, typeof(byte));
            // The typeof(byte) argument gives the width used for this enum, matching the width
            // Deserialize reads it with.
            Structure.SerializeInt(stream, _pointType, typeof(byte));
            Structure.SerializeInt(stream, _function, typeof(byte));
            Structure.SerializeInt(stream, _flags, typeof(byte));
            Structure.SerializeInt(stream, _zoneAssignmentCount, typeof(ushort));
            Structure.SerializeInt(stream, _zoneAssignmentIndex, typeof(ushort));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // Reads back in exactly the order Serialize writes; reordering either method shifts
            // every following field.
            _name = Structure.DeserializeString(stream, StandardTextLength);

            _address = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _subAddress = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _pointType = Structure.DeserializeInt<PadDevicePointType>(stream, typeof(byte));
            _function = Structure.DeserializeInt<PadDevicePointFunction>(stream, typeof(byte));
            _flags = Structure.DeserializeInt<PointDataFlags>(stream, typeof(byte));
            _zoneAssignmentCount = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _zoneAssignmentIndex = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            // No arrays here, so InitFields alone prepares the entry.
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
        }
        #endregion
    }
}
