using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// PSN1000 power supply.
    /// </summary>
    public sealed class
        Psn1000PowerSupply :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of Psn1000 points.
        /// </summary>
        public static readonly int MaximumPsn1000PowerSupplyPoints = 8;
        /// <summary>
        /// Header goes through the device header, which must be set before Header is read or
        /// written.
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
            // Eight points are always written; this count is separate from
            // ProgrammableEolValues.Psn1000Max.
            Structure.SerializeArray(stream, _points, MaximumPsn1000PowerSupplyPoints);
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

            _points = Structure.DeserializeArray<PointData>(stream, MaximumPsn1000PowerSupplyPoints);
        }
        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Eight slots match the count used by Serialize and Deserialize.
            Points = Structure.NewArray<PointData>(MaximumPsn1000PowerSupplyPoints);
        }
        #endregion

    }
}
