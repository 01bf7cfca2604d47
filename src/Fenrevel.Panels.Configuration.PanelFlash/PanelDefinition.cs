/*
 * Describes one networked panel as a fixed-layout flash entry: name, building assignment,
 * reporting mask, flags, a stored copy of a local IP address and a reserved value. Serialize and
 * Deserialize walk the fields in that same order with fixed widths, so a change to one method must
 * be mirrored in the other. The IP address is kept as a uint internally and converted to and from
 * IPAddress only at the property. BuildingMapSize is also used by PanelAssignmentList and
 * PanelReference for their byte arrays.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// A panel definition.
    /// </summary>
    public sealed class PanelDefinition :
        IFlashSerializable
    {
        /// <summary>
        /// Maximum length of panel name
        /// </summary>
        public static readonly int PanelNameLength = 17;

        /// <summary>
        /// Size of reporting mask.
        /// </summary>
        public static readonly int BuildingMapSize = 32;
        private string _panelName;

        /// <summary>
        /// Panel name.
        /// </summary>
        public string PanelName
        {
            get { return _panelName; }
            set { _panelName = value; }
        }

        private byte _buildingAssignment;

        /// <summary>
        /// Building to assign panel to.
        /// </summary>
        public byte BuildingAssignment
        {
            get { return _buildingAssignment; }
            set { _buildingAssignment = value; }
        }

        /// <summary>
        /// Holds BuildingMapSize (32) bytes when allocated by Init or read by Deserialize; the
        /// setter accepts any array.
        /// </summary>
        private byte[] _reportingMask;

        /// <summary>
        /// Reporting mask.
        /// </summary>
        public byte[] ReportingMask
        {
            get { return _reportingMask; }
            set { _reportingMask = value; }
        }

        private NetworkPanelFlags _flags;

        /// <summary>
        /// Flags.
        /// </summary>
        public NetworkPanelFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Stored as a raw uint so it can be written directly with uint width.
        /// </summary>
        private uint _localIPCopy;

        /// <summary>
        /// Local IP address copy.
        /// </summary>
        public IPAddress LocalIPCopy
        {
            // Reading converts through ToIPAddress and setting converts through ToUInt; the stream
            // only ever sees the uint.
            get { return _localIPCopy.ToIPAddress(); }
            set { _localIPCopy = value.ToUInt(); }
        }

        private ushort _reserved;

        /// <summary>
        /// Reserved field.
        /// </summary>
        public ushort Reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _panelName, PanelNameLength);
            Structure.SerializeInt(stream, _buildingAssignment, typeof(byte));
            Structure.SerializeIntArray(stream, _reportingMask, BuildingMapSize, typeof(byte));
            // The flags enum is written with ushort width, and Deserialize reads it back at that
            // same width.
            Structure.SerializeInt(stream, _flags, typeof(ushort));
            Structure.SerializeInt(stream, _localIPCopy, typeof(uint));
            Structure.SerializeInt(stream, _reserved, typeof(ushort));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // Mirrors Serialize field by field; reading in another order would misplace every
            // later value.
            _panelName = Structure.DeserializeString(stream, PanelNameLength);
            _buildingAssignment = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _reportingMask = Structure.DeserializeIntArray<byte>(stream, BuildingMapSize, typeof(byte));
            _flags = Structure.DeserializeInt<NetworkPanelFlags>(stream, typeof(ushort));
            _localIPCopy = Structure.DeserializeInt<uint>(stream, typeof(uint));
            _reserved = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Allocated after InitFields so the mask has BuildingMapSize entries regardless of
            // what InitFields assigned.
            ReportingMask = new byte[BuildingMapSize];
        }
        #endregion
    }
}
