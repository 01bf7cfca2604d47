/*
 * Describes one device inside a flash image: a flash header followed by the device name, type,
 * address and flags. Serialize writes those fields in that order, the name at the fixed
 * StandardTextLength and the type and address as single bytes, and Deserialize reads them back in
 * the same order into a fresh FlashHeader. Device records such as the power supply tables embed
 * one of these and forward their own Header property to it.
 */
using System;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// A standard device header.
    /// </summary>
    public sealed class PDeviceFlashHeader :
        IFlashRecord
    {
        /// <summary>
        /// Length of standard text fields.
        /// </summary>
        public static readonly int StandardTextLength = 21;
        /// <summary>
        /// Created anew by Deserialize; Serialize writes it first, ahead of every device field.
        /// </summary>
        private FlashHeader _header;

        /// <summary>
        /// Table header.
        /// </summary>
        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private string _name;

        /// <summary>
        /// Name of device.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private PLinkDeviceType _deviceType;

        /// <summary>
        /// Device type.
        /// </summary>
        public PLinkDeviceType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        private byte _address;

        /// <summary>
        /// Address
        /// </summary>
        public byte Address
        {
            get { return _address; }
            set { _address = value; }
        }

        private ushort _flags;

        /// <summary>
        /// Flags that describe the device.
        /// </summary>
        public ushort Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // The name is written with the fixed length 21 from StandardTextLength, the same value
            // PointData defines for point names.
            Structure.SerializeString(stream, _name, StandardTextLength);

            // The device type enum is written with one-byte width here and read back at that width
            // in Deserialize.
            Structure.SerializeInt(stream, _deviceType, typeof(byte));
            Structure.SerializeInt(stream, _address, typeof(byte));
            // Flags use ushort width, the last field of the header.
            Structure.SerializeInt(stream, _flags, typeof(ushort));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _name = Structure.DeserializeString(stream, StandardTextLength);
            _deviceType = Structure.DeserializeInt<PLinkDeviceType>(stream, typeof(byte));
            _address = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _flags = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            // Only InitFields runs here; this record has no arrays to allocate.
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
        }


        #endregion
    }
}
