/*
 * Defines one pseudo-point as a fixed-layout flash entry: a name, zone number and style, a panel
 * id, raw flags, and a zone assignment count and index. Serialize writes these in that order and
 * Deserialize reads them back in the same order and widths. The name length is borrowed from
 * PointData.StandardTextLength, so both point kinds share one text width. Unlike PointData, flags
 * are kept as a plain byte rather than an enum.
 */
using System;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Pseudo-point definition.
    /// </summary>
    public sealed class PseudoPointData :
        IFlashSerializable
    {
        /// <summary>
        /// Length fixed by PointData.StandardTextLength (21); editing that constant changes this
        /// entry's layout too.
        /// </summary>
        private string _name;

        /// <summary>
        /// Name of pseudo-point.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Written with ushort width directly after the name.
        /// </summary>
        private ushort _zoneNumber;

        /// <summary>
        /// Zone number.
        /// </summary>
        public ushort ZoneNumber
        {
            get { return _zoneNumber; }
            set { _zoneNumber = value; }
        }

        /// <summary>
        /// An enum stored with one-byte width in the stream.
        /// </summary>
        private ZoneStyle _zoneStyle;

        /// <summary>
        /// Zone style.
        /// </summary>
        public ZoneStyle ZoneStyle
        {
            get { return _zoneStyle; }
            set { _zoneStyle = value; }
        }

        /// <summary>
        /// One byte wide, so it holds values 0 to 255.
        /// </summary>
        private byte _panelId;

        /// <summary>
        /// Panel address where points exist.
        /// </summary>
        public byte PanelId
        {
            get { return _panelId; }
            set { _panelId = value; }
        }

        /// <summary>
        /// Kept as a raw byte, with no flags enum applied.
        /// </summary>
        private byte _flags;

        /// <summary>
        /// Flags.
        /// </summary>
        public byte Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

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
            // The ushort zone number comes immediately after the name, before the three
            // single-byte fields.
            Structure.SerializeString(stream, _name, PointData.StandardTextLength);

            Structure.SerializeInt(stream, _zoneNumber, typeof(ushort));
            Structure.SerializeInt(stream, _zoneStyle, typeof(byte));
            Structure.SerializeInt(stream, _panelId, typeof(byte));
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
            // Mirrors Serialize field by field; reading in another order would misplace every
            // later value.
            _name = Structure.DeserializeString(stream, PointData.StandardTextLength);

            _zoneNumber = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _zoneStyle = Structure.DeserializeInt<ZoneStyle>(stream, typeof(byte));
            _panelId = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _flags = Structure.DeserializeInt<byte>(stream, typeof(byte));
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
            // No arrays to allocate, so InitFields is the whole initialisation.
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
        }

        #endregion
    }
}
