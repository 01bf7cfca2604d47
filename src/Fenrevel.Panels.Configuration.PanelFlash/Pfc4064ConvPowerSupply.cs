using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// PFC4064 Conv power supply.
    /// </summary>
    public sealed class Pfc4064ConvPowerSupply :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of Pfc4064ConvPowerSupply points.
        /// </summary>
        public static readonly int MaximumPfc4064ConvPowerSupplyPoints = 5;
        /// <summary>
        /// Header is read and written through this device header, so it must be set before Header
        /// is used or the getter throws.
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

            // Always writes five points, so the record length is fixed regardless of how many are
            // used.
            Structure.SerializeArray(stream, _points, MaximumPfc4064ConvPowerSupplyPoints);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // A new device header is made here, so the record does not need Init before
            // Deserialize.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, MaximumPfc4064ConvPowerSupplyPoints);
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Five point slots are made so Serialize finds the full count.
            Points = Structure.NewArray<PointData>(MaximumPfc4064ConvPowerSupplyPoints);
        }

        #endregion
    }
}
