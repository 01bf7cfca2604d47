/*
 * Holds a flash record of panel assignment lists behind a plain header, one list per slot. The
 * slot count comes from Dialer.DialerTableMaximumSize, and Serialize, Deserialize and Init all use
 * that same count.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class NetworkDialerPanels : IFlashRecord
    {
        #region Private Instance Variables
        private FlashHeader _header;
        private PanelAssignmentList[] _panels;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }
        public PanelAssignmentList[] Panels
        {
            get => _panels;
            set => _panels = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // The count comes from Dialer, so this record's size follows the dialer table size.
            Structure.SerializeArray(stream, _panels, Dialer.DialerTableMaximumSize);
        }

        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _panels = Structure.DeserializeArray<PanelAssignmentList>(stream, Dialer.DialerTableMaximumSize);
        }

        public void Init()
        {
            Structure.InitFields(this);
            Panels = Structure.NewArray<PanelAssignmentList>(Dialer.DialerTableMaximumSize);
        }
        #endregion
    }
}
