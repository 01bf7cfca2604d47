/*
 * Combines a device header, a point table, device options and a 32-bit update timestamp into one
 * record. Serialize writes them in that order, and Deserialize rebuilds each part from the stream
 * in the same order. The point table is sized as switch points plus aux inputs. Header is not a
 * separate field: it reads and writes the header stored inside the device header.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// The <c>Vm1000</c> class represents flash record that contains vm1000 unit configuration.
    /// </summary>
    [Serializable]
    public sealed class Vm1000 : IFlashDeviceWithPointsRecord
    {
        #region Structure of the variables

        /// <summary>
        /// Contains maximum allowed switch points for vm1000
        /// </summary>
        public static readonly int MaximumSwitchPoints = 104;

        /// <summary>
        /// Contains maximum allowed aux inputs for vm1000
        /// </summary>
        public static readonly int MaximumAuxInputs = 1;

        private PDeviceFlashHeader _deviceHeader;
        private PointData[] _points;
        private Vm1000Options _deviceOptions;
        private int _dbUpdateInUnixTime;

        #endregion

        #region Properties of Elements

        /// <summary>
        /// Forwards to the header held by _deviceHeader, so it throws if _deviceHeader is null.
        /// Replacing DeviceHeader also changes what this property returns.
        /// </summary>
        public FlashHeader Header
        {
            get { return _deviceHeader.Header; }
            set { _deviceHeader.Header = value; }
        }

        public PDeviceFlashHeader DeviceHeader
        {
            get { return _deviceHeader; }
            set { _deviceHeader = value; }
        }

        public PointData[] Points
        {
            get { return _points; }
            set { _points = value; }
        }

        public Vm1000Options DeviceOptions
        {
            get { return _deviceOptions; }
            set { _deviceOptions = value; }
        }

        public int DbUpdateInUnixTime
        {
            get { return _dbUpdateInUnixTime; }
            set { _dbUpdateInUnixTime = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            _deviceHeader.Serialize(stream);
            // The point table holds 104 switch points plus 1 aux input, 105 entries, with the
            // switch points first in the count.
            Structure.SerializeArray(stream, _points, (MaximumSwitchPoints + MaximumAuxInputs));
            // The nested options must be non-null here. They write their own fields, including the
            // Ethernet block, inline.
            _deviceOptions.Serialize(stream);
            // The timestamp is written as a signed 32-bit int.
            Structure.SerializeInt(stream, _dbUpdateInUnixTime, typeof (int));
        }

        public void Deserialize(Stream stream)
        {
            _deviceHeader = new PDeviceFlashHeader();
            _deviceHeader.Deserialize(stream);
            // Reads the same 105-entry count, so both sides must use the identical sum.
            _points = Structure.DeserializeArray<PointData>(stream, (MaximumSwitchPoints + MaximumAuxInputs));
            _deviceOptions = new Vm1000Options();
            _deviceOptions.Deserialize(stream);
            _dbUpdateInUnixTime = Structure.DeserializeInt<int>(stream, typeof (int));
        }

        public void Init()
        {
            Structure.InitFields(this);
            // Sets the field directly to a new 105-entry array after InitFields runs.
            _points = Structure.NewArray<PointData>((MaximumSwitchPoints + MaximumAuxInputs));
        }

        #endregion
    }
}
