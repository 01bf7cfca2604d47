using System;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Phone line configuration.
    /// </summary>
    public sealed class PhoneLineConfiguration :
        IFlashSerializable
    {
        /// <summary>
        /// Maximum number of characters for the line prefix.
        /// </summary>
        public static readonly int LinePrefixLength = 11;

        /// <summary>
        /// Layout is rings (1 byte), prefix (11 characters), flags (1 byte); the three must stay in
        /// this order.
        /// </summary>
        private byte _numberOfRings;

        /// <summary>
        /// The number of rings before the desired pickup.
        /// </summary>
        public byte NumberOfRings
        {
            get { return _numberOfRings; }
            set { _numberOfRings = value; }
        }

        private string _linePrefix;

        /// <summary>
        /// Dial prefix to dial out on a plain old telephone system (POTS) line connection.
        /// </summary>
        public string LinePrefix
        {
            get { return _linePrefix; }
            set { _linePrefix = value; }
        }

        private PhoneLineFlags _flags;

        /// <summary>
        /// Phone line flags.
        /// </summary>
        public PhoneLineFlags Flags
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
            Structure.SerializeInt(stream, _numberOfRings, typeof(byte));
            // The prefix always takes LinePrefixLength, 11, in the layout, whatever the string
            // length.
            Structure.SerializeString(stream, _linePrefix, LinePrefixLength);
            // The flags enum is written as one byte, so its values must fit in 8 bits.
            Structure.SerializeInt(stream, _flags, typeof(byte));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _numberOfRings = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _linePrefix = Structure.DeserializeString(stream, LinePrefixLength);
            _flags = Structure.DeserializeInt<PhoneLineFlags>(stream, typeof(byte));
        }

        #endregion
        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);
        }
        #endregion
    }
}
