using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// PFC6500 power supply.
    /// </summary>
    public sealed class
        Pfc6500PowerSupply :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of PFC6500 points.
        /// </summary>
        public static readonly int MaximumPfc6500PowerSupplyPoints = 10;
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
            // Ten points are always written; the count must match the one Deserialize reads.
            Structure.SerializeArray(stream, _points, MaximumPfc6500PowerSupplyPoints);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            // The device header is made afresh on read, replacing any earlier one.
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(stream, MaximumPfc6500PowerSupplyPoints);
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Ten point slots are made to match the serialized count.
            Points = Structure.NewArray<PointData>(MaximumPfc6500PowerSupplyPoints);
        }

        #endregion
    }
}
