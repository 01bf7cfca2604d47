/*
 * Stores programmable EOL settings as one flash record: a header, ten ushort resistor values for
 * built-in power supply EOLs, 31 EolPoints entries for PSN1000, and a block of 32 reserved ushort
 * values. Serialize and Deserialize handle these in that order with the same counts, creating a
 * fresh header on each read. Init runs InitFields and then allocates the resistor array and the
 * EolPoints array at their fixed counts.
 */
using System.Linq;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Programmable EOL values.
    /// </summary>
    public sealed class ProgrammableEolValues :
        IFlashRecord
    {
        /// <summary>
        /// Maximum number of built in power supply EOLs.
        /// </summary>
        public static readonly int MaximumBuiltInPowerSupplyEols =
            10;

        /// <summary>
        /// Maximum number of PSN1000 points.
        /// </summary>
        public static readonly int Psn1000Max = 31;

        /// <summary>
        /// Number of reserved bytes.
        /// </summary>
        public static readonly int ReservedSize = 32;

        private FlashHeader _header;

        /// <summary>
        /// Header for table.
        /// </summary>
        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        /// <summary>
        /// Holds MaximumBuiltInPowerSupplyEols (10) entries, each written with ushort width.
        /// </summary>
        private ushort[] _eolResistorValues;

        /// <summary>
        /// EOL resistor values.
        /// </summary>
        public ushort[] EolResistorValues
        {
            get { return _eolResistorValues; }
            set { _eolResistorValues = value; }
        }

        /// <summary>
        /// Filled with Psn1000Max (31) elements by Init and Deserialize.
        /// </summary>
        private EolPoints[] _psn1000EolPoints;

        /// <summary>
        /// PSN1000 EOL points.
        /// </summary>
        public EolPoints[] Psn1000EolPoints
        {
            get { return _psn1000EolPoints; }
            set { _psn1000EolPoints = value; }
        }

        /// <summary>
        /// ReservedSize counts ushort elements, so this block holds 32 values of ushort width.
        /// </summary>
        private ushort[] _reservedBytes;

        /// <summary>
        /// Reserved bytes.
        /// </summary>
        public ushort[] ReservedBytes
        {
            get { return _reservedBytes; }
            set { _reservedBytes = value; }
        }

        #region IFlashSerializable Members

        /// <summary>
        /// Serialize to stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);

            Structure.SerializeIntArray(
                stream,
                _eolResistorValues,
                MaximumBuiltInPowerSupplyEols,
                typeof(ushort));

            // The EolPoints array follows the ten resistor values, so its offset depends on
            // MaximumBuiltInPowerSupplyEols.
            Structure.SerializeArray(
                stream,
                _psn1000EolPoints,
                Psn1000Max);

            Structure.SerializeIntArray(
                stream,
                _reservedBytes,
                ReservedSize,
                typeof(ushort));
        }

        /// <summary>
        /// Deserialize from stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _eolResistorValues = Structure.DeserializeIntArray<ushort>(
                stream,
                MaximumBuiltInPowerSupplyEols,
                typeof(ushort));

            _psn1000EolPoints = Structure.DeserializeArray<EolPoints>(
                stream,
                Psn1000Max);

            // Read last, so a change to either preceding count shifts where the reserved block
            // starts.
            _reservedBytes = Structure.DeserializeIntArray<ushort>(
                stream,
                ReservedSize,
                typeof(ushort));
        }

        #endregion

        #region IFlashRecord Members

        /// <summary>
        /// Initialize fields.
        /// </summary>
        public void Init()
        {
            Fenrevel.Panels.Configuration.PanelFlash.Structure.InitFields(this);

            EolResistorValues = new ushort[MaximumBuiltInPowerSupplyEols];
            // Allocated after InitFields so these sized arrays replace whatever InitFields
            // assigned.
            Psn1000EolPoints = Structure.NewArray<EolPoints>(Psn1000Max);
        }

        #endregion
    }
}
