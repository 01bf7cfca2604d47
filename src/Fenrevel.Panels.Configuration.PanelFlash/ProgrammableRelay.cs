using System;
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// A programmable relay.
    /// </summary>
    public sealed class ProgrammableRelay :
        IFlashSerializable
    {
        /// <summary>
        /// The whole record is one byte holding the relay type.
        /// </summary>
        private ProgrammableRelayType _type;

        /// <summary>
        /// Relay type.
        /// </summary>
        public ProgrammableRelayType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            // The type enum is written as a single byte, so its values must fit in 8 bits.
            Structure.SerializeInt(stream, _type, typeof(byte));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _type = Structure.DeserializeInt<ProgrammableRelayType>(stream, typeof(byte));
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
