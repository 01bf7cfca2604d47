/*
 * Stores an hour and a minute and writes them as two single-byte values, hour first. Deserialize
 * reads them back in the same order. No range check is made, so any byte value passes through
 * unchanged.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class TimeOfDay : IFlashSerializable
    {
        #region Structure of the variables

        private byte _hour;
        private byte _minutes;

        #endregion

        #region Properties of Elements

        public byte Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        public byte Minutes
        {
            get { return _minutes; }
            set { _minutes = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        /// <summary>
        /// The order hour then minutes is the layout. Deserialize must keep the same order.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Structure.SerializeInt(stream, _hour, typeof (byte));
            Structure.SerializeInt(stream, _minutes, typeof (byte));
        }

        public void Deserialize(Stream stream)
        {
            _hour = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _minutes = Structure.DeserializeInt<byte>(stream, typeof (byte));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion
    }
}
