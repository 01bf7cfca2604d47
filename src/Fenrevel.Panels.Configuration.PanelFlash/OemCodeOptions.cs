/*
 * Holds OEM code settings stored as one flash record: a header, two OemCodesSize-entry byte lists
 * of allowed and reprogrammable codes, one desired code, and ReservedSize reserved ushort values.
 * Serialize writes these in that order with explicit element widths, and Deserialize reads them
 * back in the identical order, building a fresh header each time. Init fills fields via
 * Structure.InitFields and then allocates the two code lists at OemCodesSize.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// OEM code options.
    /// </summary>
    public sealed class OemCodeOptions :
        IFlashRecord
    {
        /// <summary>
        /// Size of OEM code list.
        /// </summary>
        public static readonly int OemCodesSize = 32;
        private FlashHeader _header;

        /// <summary>
        /// Header data.
        /// </summary>
        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private byte[] _allowedOemCodes;

        /// <summary>
        /// List of allowed OEM codes.
        /// </summary>
        public byte[] AllowedOemCodes
        {
            get { return _allowedOemCodes; }
            set { _allowedOemCodes = value; }
        }

        private byte[] _reprogrammableOemCodes;

        /// <summary>
        /// List of reprogrammable OEM codes.
        /// </summary>
        public byte[] ReprogrammableOemCodes
        {
            get { return _reprogrammableOemCodes; }
            set { _reprogrammableOemCodes = value; }
        }

        private byte _desiredOemCode;

        /// <summary>
        /// Desired OEM code.
        /// </summary>
        public byte DesiredOemCode
        {
            get { return _desiredOemCode; }
            set { _desiredOemCode = value; }
        }

        /// <summary>
        /// Reserved data size.
        /// </summary>
        public static readonly int ReservedSize = 8;
        private ushort[] _reservedBytes;

        /// <summary>
        /// Reserved bytes.
        /// </summary>
        public ushort[] ReservedBytes
        {
            get { return _reservedBytes; }
            set { _reservedBytes = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);

            // Both code lists are written with OemCodesSize (32) one-byte elements; Deserialize
            // and Init use the same constant, so changing it alters the record layout for reading
            // and writing alike.
            Structure.SerializeIntArray(stream, _allowedOemCodes, OemCodesSize, typeof(byte));

            Structure.SerializeIntArray(stream, _reprogrammableOemCodes, OemCodesSize, typeof(byte));

            // The desired code sits between the two lists and the reserved block, so its position
            // in the stream depends on OemCodesSize.
            Structure.SerializeInt(stream, _desiredOemCode, typeof(byte));

            // ReservedSize counts ushort elements passed with typeof(ushort), not single bytes.
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _allowedOemCodes = Structure.DeserializeIntArray<byte>(stream, OemCodesSize, typeof(byte));

            _reprogrammableOemCodes = Structure.DeserializeIntArray<byte>(stream, OemCodesSize, typeof(byte));

            // Read in the same slot Serialize writes it, after both 32-entry lists.
            _desiredOemCode = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize record values.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
            // These assignments come after InitFields, so the two arrays allocated here replace
            // whatever InitFields left in those properties.
            AllowedOemCodes = new byte[OemCodesSize];
            ReprogrammableOemCodes = new byte[OemCodesSize];
        }

        #endregion
    }
}
