/*
 * Holds the flash header and the full zone table. Serialize writes the header followed by
 * MaximumNumberOfZones ZoneData entries, Deserialize reads them in that order, and Init creates
 * the table at full size.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class Zone : IFlashRecord
    {
        #region Structure of the variables

        /// <summary>
        /// Fixed number of ZoneData entries in the record. Serialize, Deserialize and Init all pass
        /// this value.
        /// </summary>
        public static readonly int MaximumNumberOfZones = 1504;

        private FlashHeader _header;
        private ZoneData[] _zoneData;

        #endregion

        #region Properties of Elements

        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public ZoneData[] ZoneData
        {
            get { return _zoneData; }
            set { _zoneData = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // The count passed is the constant, not the length of _zoneData.
            Structure.SerializeArray(stream, _zoneData, MaximumNumberOfZones);
        }


        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _zoneData = Structure.DeserializeArray<ZoneData>(stream, MaximumNumberOfZones);
        }

        public void Init()
        {
            Structure.InitFields(this);
            // Runs after InitFields, so the table always ends up as a new array of 1504 entries.
            ZoneData = Structure.NewArray<ZoneData>(MaximumNumberOfZones);
        }

        #endregion

    }
}
