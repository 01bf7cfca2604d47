/*
 * Holds a flash header and the voice-zone table. Serialize writes the header and then
 * MaximumVoiceZones entries, and Deserialize reads both back in the same order.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class VoiceZoneOptions : IFlashRecord
    {
        #region Structure of the variables

        /// <summary>
        /// Table size for the voice-zone array. With a value of 1, the record carries a single
        /// VoiceZone entry after the header.
        /// </summary>
        public static readonly int MaximumVoiceZones = 1;

        private FlashHeader _header;
        private VoiceZone[] _voiceZone;

        #endregion

        #region Properties of Elements

        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public VoiceZone[] VoiceZone
        {
            get { return _voiceZone; }
            set { _voiceZone = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            Structure.SerializeArray(stream, _voiceZone, MaximumVoiceZones);
        }

        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            // Reads the same fixed count used on write.
            _voiceZone = Structure.DeserializeArray<VoiceZone>(stream, MaximumVoiceZones);
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion
    }
}
