using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// PFC6006Smp power supply.
    /// </summary>
    public sealed class
        Pfc6006SmpPowerSupply :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of PFC6006Smp points.
        /// </summary>
        public static readonly int MaximumPfc6006SmpPowerSupplyPoints = 8;
        /// <summary>
        /// Header goes through the device header, which must be non-null before Header is read or
        /// set.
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
            // Eight points are always written, keeping this record the same length every time.
            Structure.SerializeArray(stream, _points, MaximumPfc6006SmpPowerSupplyPoints);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // The device header is rebuilt on read, so a prior Init is not needed.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, MaximumPfc6006SmpPowerSupplyPoints);
        }
        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Eight point slots match the count Serialize and Deserialize use.
            Points = Structure.NewArray<PointData>(MaximumPfc6006SmpPowerSupplyPoints);
        }
        #endregion
    }
}
