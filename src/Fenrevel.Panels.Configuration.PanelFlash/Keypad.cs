/*
 * Represents a keypad record that is only a device header: Serialize writes the header,
 * Deserialize builds a new header and reads it, and Header passes through to the header inside it.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class Keypad : IFlashDeviceRecord
    {
        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _deviceHeader.Header;
            set => _deviceHeader.Header = value;
        }
        public PDeviceFlashHeader DeviceHeader
        {
            get => _deviceHeader;
            set => _deviceHeader = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
        }

        public void Deserialize(Stream stream)
        {
            // A new header is built for each read, so no earlier state carries over.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
        }

        public void Init()
        {
            Structure.InitFields(this);
        }
        #endregion
    }
}
