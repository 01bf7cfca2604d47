/*
 * Reads and writes a flash table made of a flash header followed by a fixed run of panel
 * assignment lists, one slot per IP reporting table as counted by
 * IPDialer.MaximumIPReportingTables. Serialize and Deserialize visit the header and then the array
 * in the same order, so the stream layout depends on both methods staying in step. Init fills
 * fields through Structure.InitFields and then allocates the list array at that same count.
 */
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Network IP dialer flash table.
    /// </summary>
    public sealed class NetworkIPDialerPanels :
        IFlashRecord
    {
        private FlashHeader _header;

        /// <summary>
        /// Table header.
        /// </summary>
        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private PanelAssignmentList[] _panels;

        /// <summary>
        /// Panel assignment list.
        /// </summary>
        public PanelAssignmentList[] Panels
        {
            get { return _panels; }
            set { _panels = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);

            // Uses the same count as Deserialize and Init, so a table written here reads back at
            // the same size.
            Structure.SerializeArray(stream, _panels, IPDialer.MaximumIPReportingTables);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // A new header object is created on each read, so a header obtained from an earlier
            // call is not altered by this one.
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _panels = Structure.DeserializeArray<PanelAssignmentList>(stream, IPDialer.MaximumIPReportingTables);
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Assigned after InitFields, so this array replaces whatever InitFields left in
            // Panels.
            Panels = Fenrevel.Panels.Configuration.PanelFlash.Structure.NewArray<PanelAssignmentList>(IPDialer.MaximumIPReportingTables);
        }

        #endregion

    }
}
