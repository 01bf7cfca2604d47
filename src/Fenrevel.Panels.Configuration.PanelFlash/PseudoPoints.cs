/*
 * Wraps pseudo-points in a device record: a PDeviceFlashHeader followed by an array of
 * NumberOfPoints pseudo-point entries, which is one entry at the current value. Serialize writes
 * the device header then the array, and Deserialize builds a new device header, reads it, and
 * reads the same count of entries. Header forwards to the device header's own header.
 */
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// A table of pseudo-points.
    /// </summary>
    public sealed class PseudoPoints :
        IFlashDeviceRecord
    {
        /// <summary>
        /// Number of points
        /// </summary>
        public static readonly int NumberOfPoints = 1;
        /// <summary>
        /// Must be non-null before Header is read or set, since both accessors dereference it.
        /// </summary>
        private PDeviceFlashHeader _deviceHeader;

        /// <summary>
        /// Device header.
        /// </summary>
        public FlashHeader Header
        {
            get { return _deviceHeader.Header; }
            set { _deviceHeader.Header = value; }
        }

        /// <summary>
        /// Device header.
        /// </summary>
        public PDeviceFlashHeader DeviceHeader
        {
            get { return _deviceHeader; }
            set { _deviceHeader = value; }
        }

        private PseudoPointData[] _pseudoPointData;

        /// <summary>
        /// Pseudo points.
        /// </summary>
        public PseudoPointData[] PseudoPointData
        {
            get { return _pseudoPointData; }
            set { _pseudoPointData = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // Count is NumberOfPoints (1); Deserialize and Init use the same constant, so both
            // produce a one-element array.
            Structure.SerializeArray(stream, _pseudoPointData, NumberOfPoints);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            _pseudoPointData = Structure.DeserializeArray<PseudoPointData>(stream, NumberOfPoints);
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Runs after InitFields, replacing whatever it set with a one-element array.
            PseudoPointData = Structure.NewArray<PseudoPointData>(NumberOfPoints);
        }

        #endregion

    }
}
