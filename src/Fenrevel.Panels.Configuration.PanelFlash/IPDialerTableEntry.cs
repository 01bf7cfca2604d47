/*
 * Describes one dialer table entry: a flags byte, an event-mask byte, a block of two reporting
 * targets and a 64-bit panel mask, read and written in that fixed order. IPDialer keeps a block of
 * these entries, and each entry in turn holds its own IPDialerTarget block.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{

    public sealed class IPDialerTableEntry : IFlashSerializable
    {
        #region Constant Variables
        /// <summary>
        /// Number of targets per entry; Serialize, Deserialize and Init all pass it, so one edit
        /// resizes all three.
        /// </summary>
        public static readonly int MaximumIPReportingTargets = 2;
        #endregion

        #region Private Instance Variables
        private IPDialerTableEntryFlags _flags;
        private IPDialerTableEntryEventMask _eventMask;
        private IPDialerTarget[] _iPDialerTargets;
        /// <summary>
        /// A ulong gives 64 bits, and it is written at its full eight-byte width.
        /// </summary>
        private ulong _panelMask;
        #endregion

        #region Public Variables
        public IPDialerTableEntryFlags Flags
        {
            get => _flags;
            set => _flags = value;
        }
        public IPDialerTableEntryEventMask EventMask
        {
            get => _eventMask;
            set => _eventMask = value;
        }
        public IPDialerTarget[] IPDialerTargets
        {
            get => _iPDialerTargets;
            set => _iPDialerTargets = value;
        }
        public ulong PanelMask
        {
            get => _panelMask;
            set => _panelMask = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            // Both enum fields are stored as single bytes, so their values must fit in 0 to 255.
            Structure.SerializeInt(stream, _flags, typeof(byte));
            Structure.SerializeInt(stream, _eventMask, typeof(byte));
            Structure.SerializeArray(stream, _iPDialerTargets, MaximumIPReportingTargets);
            Structure.SerializeInt(stream, _panelMask, typeof(ulong));
        }

        public void Deserialize(Stream stream)
        {
            _flags = Structure.DeserializeInt<IPDialerTableEntryFlags>(stream, typeof(byte));
            _eventMask = Structure.DeserializeInt<IPDialerTableEntryEventMask>(stream, typeof(byte));
            _iPDialerTargets = Structure.DeserializeArray<IPDialerTarget>(stream, MaximumIPReportingTargets);
            _panelMask = Structure.DeserializeInt<ulong>(stream, typeof(ulong));
        }

        public void Init()
        {
            // InitFields runs first, and the targets array is then replaced with a full two-slot
            // array.
            Structure.InitFields(this);
            IPDialerTargets = Structure.NewArray<IPDialerTarget>(MaximumIPReportingTargets);
        }
        #endregion
    }
}
