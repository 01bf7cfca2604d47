using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// PSK1000 device table.
    /// </summary>
    public sealed class Psk1000 :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of points.
        /// </summary>
        public static readonly int MaxPointCount = 16;

        /// <summary>
        /// Header goes through the device header, which must exist before Header is used.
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

        private PointData[] _points;

        /// <summary>
        /// Point list.
        /// </summary>
        public PointData[] Points
        {
            get { return _points; }
            set { _points = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);

            // Sixteen points are always written, so the record length is fixed.
            Structure.SerializeArray(stream, _points, MaxPointCount);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // A new device header is built on read, so Init is not needed first.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, MaxPointCount);
        }

        #endregion
        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Sixteen point slots match MaxPointCount used in both directions.
            Points = Structure.NewArray<PointData>(MaxPointCount);
        }

        #endregion

    }
}
