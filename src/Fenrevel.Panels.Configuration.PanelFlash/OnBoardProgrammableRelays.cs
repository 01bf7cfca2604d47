using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// On-board programmable relays.
    /// </summary>
    public sealed class OnBoardProgrammableRelays :
        IFlashRecord
    {
        /// <summary>
        /// Number of reserved bytes.
        /// </summary>
        public static readonly int ReservedSize = 8;

        /// <summary>
        /// Maximum number of programmable relays.
        /// </summary>
        public static readonly int ProgrammableRelayMaximum = 4;
        /// <summary>
        /// Layout is header, then ProgrammableRelayMaximum relays, then the reserved block;
        /// Serialize and Deserialize must keep that order.
        /// </summary>
        private FlashHeader _header;

        /// <summary>
        /// Header data.
        /// </summary>
        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private ProgrammableRelay[] _onBoardRelays;

        /// <summary>
        /// On board programmable relays.
        /// </summary>
        public ProgrammableRelay[] OnBoardRelays
        {
            get { return _onBoardRelays; }
            set { _onBoardRelays = value; }
        }

        private ushort[] _reservedBytes;

        /// <summary>
        /// Reserved byte.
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

            // Four relays are always written; each ProgrammableRelay takes one byte, so this block
            // is 4 bytes.
            Structure.SerializeArray(stream, OnBoardRelays, ProgrammableRelayMaximum);

            // ReservedSize counts ushort items, so the reserved tail is 8 times 2, 16 bytes.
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

            OnBoardRelays = Structure.DeserializeArray<ProgrammableRelay>(stream, ProgrammableRelayMaximum);
            _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // The relay array is made after InitFields so the sized array is the one kept.
            OnBoardRelays = Structure.NewArray<ProgrammableRelay>(ProgrammableRelayMaximum);
        }

        #endregion

    }
}
