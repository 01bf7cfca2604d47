/*
 * Holds an LED device record made of a device header and a fixed block of 48 point entries. Both
 * directions handle the header first and the points after it. Init gives the points a full-size
 * array.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class Led16 : IFlashDeviceWithPointsRecord
    {
        #region Constant Variables
        /// <summary>
        /// Point count passed to the write, the read and Init; the three must agree.
        /// </summary>
        public static readonly int MaxPointCount = 48;
        #endregion

        #region Private Instance Variables
        private PDeviceFlashHeader _deviceHeader;
        private PointData[] _points;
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
        public PointData[] Points
        {
            get => _points;
            set => _points = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // The points follow the header and are written with the fixed count of 48.
            Structure.SerializeArray(stream, _points, MaxPointCount);
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            _points = Structure.DeserializeArray<PointData>(stream, MaxPointCount);
        }

        public void Init()
        {
            Structure.InitFields(this);
            // This is assigned after InitFields, so the 48-slot array is what remains.
            Points = Structure.NewArray<PointData>(MaxPointCount);
        }
        #endregion
    }
}
