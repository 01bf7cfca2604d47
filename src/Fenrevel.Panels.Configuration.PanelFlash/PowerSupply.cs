/*
 * Holds a power supply device record: a PDeviceFlashHeader followed by a fixed array of
 * MaximumPfc6075PowerSupplyPoints (4) point entries. Serialize writes the device header then the
 * points, and Deserialize builds a new device header, reads it, and reads the same number of
 * points. Init runs InitFields and then allocates the point array.
 */
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Power supply.
    /// </summary>
    public sealed class PowerSupply :
        IFlashDeviceWithPointsRecord
    {
        /// <summary>
        /// Maximum number of points.
        /// </summary>
        public static readonly int MaximumPfc6075PowerSupplyPoints = 4;

        /// <summary>
        /// The Header property forwards to this object's Header, so both its accessors throw
        /// NullReferenceException while this field is null.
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

            // Uses the same point count as Deserialize and Init, so the written and read arrays
            // line up.
            Structure.SerializeArray(
                stream,
                _points,
                MaximumPfc6075PowerSupplyPoints);
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);

            _points = Structure.DeserializeArray<PointData>(
                stream,
                MaximumPfc6075PowerSupplyPoints);
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            // Assigned after InitFields, so this four-element array replaces whatever InitFields
            // left in Points.
            Points = Structure.NewArray<PointData>(MaximumPfc6075PowerSupplyPoints);
        }


        #endregion
    }
}
