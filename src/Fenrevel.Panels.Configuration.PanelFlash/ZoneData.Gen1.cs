/*
 * Defines the zone configuration record: an abort-switch style enum, a per-zone entry with a
 * fixed-length name followed by style, flag, sensitivity, timer and output-pattern values, and a
 * record holding a flash header plus a fixed count of those entries. Each class writes and reads
 * its fields in one fixed order, and Init on either class prepares a blank instance.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Explicit values 0 to 4, stored in a single byte; None is 0.
    /// </summary>
    public enum AbortSwitchStyle : byte
    {
        None = 0,
        Iri = 1,
        Uli = 2,
        Nyc = 3,
        Ahj = 4
    }
}

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1
{
    /// <summary>
    /// One zone entry; properties are plain pass-throughs with no range checks.
    /// </summary>
    internal sealed class ZoneData : IFlashSerializable
    {
        private string _name;
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// ZoneStyle, AbortSwitchStyle and ZoneFlags are held as their enum types but written and
        /// read as single bytes.
        /// </summary>
        private ZoneStyle _zoneStyle;
        public ZoneStyle ZoneStyle
        {
            get => _zoneStyle;
            set => _zoneStyle = value;
        }

        private AbortSwitchStyle _abortSwitchStyle;
        public AbortSwitchStyle AbortSwitchStyle
        {
            get => _abortSwitchStyle;
            set => _abortSwitchStyle = value;
        }

        private ZoneFlags _flags;
        public ZoneFlags Flags
        {
            get => _flags;
            set => _flags = value;
        }

        private byte _alarmCount;
        public byte AlarmCount
        {
            get => _alarmCount;
            set => _alarmCount = value;
        }

        /// <summary>
        /// The four sensitivity values are raw bytes; the code gives them no scale or range.
        /// </summary>
        private byte _daySensitivity;
        public byte DaySensitivity
        {
            get => _daySensitivity;
            set => _daySensitivity = value;
        }

        private byte _nightSensitivity;
        public byte NightSensitivity
        {
            get => _nightSensitivity;
            set => _nightSensitivity = value;
        }

        private byte _heatSensitivity;
        public byte HeatSensitivity
        {
            get => _heatSensitivity;
            set => _heatSensitivity = value;
        }

        private byte _comboHeatSensitivity;
        public byte ComboHeatSensitivity
        {
            get => _comboHeatSensitivity;
            set => _comboHeatSensitivity = value;
        }

        /// <summary>
        /// The three timers from here on are single bytes, so each holds 0 to 255.
        /// </summary>
        private byte _preDischargeTimer;
        public byte PreDischargeTimer
        {
            get => _preDischargeTimer;
            set => _preDischargeTimer = value;
        }

        private byte _manualReleaseDischargeTimer;
        public byte ManualReleaseDischargeTimer
        {
            get => _manualReleaseDischargeTimer;
            set => _manualReleaseDischargeTimer = value;
        }

        private byte _soakTime;
        public byte SoakTime
        {
            get => _soakTime;
            set => _soakTime = value;
        }

        /// <summary>
        /// A ushort, 0 to 65535, unlike the byte timers before and after it; its stream width is
        /// ushort too.
        /// </summary>
        private ushort _autoSilenceTimer;
        public ushort AutoSilenceTimer
        {
            get => _autoSilenceTimer;
            set => _autoSilenceTimer = value;
        }

        private byte _autoUnsilenceTimer;
        public byte AutoUnsilenceTimer
        {
            get => _autoUnsilenceTimer;
            set => _autoUnsilenceTimer = value;
        }

        private byte _silenceInhibitTimer;
        public byte SilenceInhibitTimer
        {
            get => _silenceInhibitTimer;
            set => _silenceInhibitTimer = value;
        }

        /// <summary>
        /// Also ushort-wide, placed between the byte-wide silence inhibit timer and the output
        /// patterns.
        /// </summary>
        private ushort _restoreDelayTimer;
        public ushort RestoreDelayTimer
        {
            get => _restoreDelayTimer;
            set => _restoreDelayTimer = value;
        }

        /// <summary>
        /// Both patterns are ZoneOutputPattern values written as one byte each.
        /// </summary>
        private ZoneOutputPattern _preDischargeOutputPattern;
        public ZoneOutputPattern PreDischargeOutputPattern
        {
            get => _preDischargeOutputPattern;
            set => _preDischargeOutputPattern = value;
        }

        private ZoneOutputPattern _outputPattern;
        public ZoneOutputPattern OutputPattern
        {
            get => _outputPattern;
            set => _outputPattern = value;
        }

        /// <summary>
        /// Widths passed here add up to 19 bytes after the name: eleven bytes, a ushort, two bytes,
        /// a ushort, two bytes. Deserialize must keep the same order, or every field after the
        /// first mismatch is read from the wrong offset.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _name, PanelFlash.ZoneData.StandardTextLength);
            Structure.SerializeInt(stream, _zoneStyle, typeof(byte));
            Structure.SerializeInt(stream, _abortSwitchStyle, typeof(byte));
            Structure.SerializeInt(stream, _flags, typeof(byte));
            Structure.SerializeInt(stream, _alarmCount, typeof(byte));
            Structure.SerializeInt(stream, _daySensitivity, typeof(byte));
            Structure.SerializeInt(stream, _nightSensitivity, typeof(byte));
            Structure.SerializeInt(stream, _heatSensitivity, typeof(byte));
            Structure.SerializeInt(stream, _comboHeatSensitivity, typeof(byte));
            Structure.SerializeInt(stream, _preDischargeTimer, typeof(byte));
            Structure.SerializeInt(stream, _manualReleaseDischargeTimer, typeof(byte));
            Structure.SerializeInt(stream, _soakTime, typeof(byte));
            Structure.SerializeInt(stream, _autoSilenceTimer, typeof(ushort));
            Structure.SerializeInt(stream, _autoUnsilenceTimer, typeof(byte));
            Structure.SerializeInt(stream, _silenceInhibitTimer, typeof(byte));
            Structure.SerializeInt(stream, _restoreDelayTimer, typeof(ushort));
            Structure.SerializeInt(stream, _preDischargeOutputPattern, typeof(byte));
            Structure.SerializeInt(stream, _outputPattern, typeof(byte));
        }

        public void Deserialize(Stream stream)
        {
            // PanelFlash.ZoneData is the outer type holding the text length, since bare ZoneData
            // here is this class.
            _name = Structure.DeserializeString(stream, PanelFlash.ZoneData.StandardTextLength);
            _zoneStyle = Structure.DeserializeInt<ZoneStyle>(stream, typeof(byte));
            _abortSwitchStyle = Structure.DeserializeInt<AbortSwitchStyle>(stream, typeof(byte));
            _flags = Structure.DeserializeInt<ZoneFlags>(stream, typeof(byte));
            _alarmCount = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _daySensitivity = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _nightSensitivity = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _heatSensitivity = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _comboHeatSensitivity = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _preDischargeTimer = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _manualReleaseDischargeTimer = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _soakTime = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _autoSilenceTimer = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _autoUnsilenceTimer = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _silenceInhibitTimer = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _restoreDelayTimer = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _preDischargeOutputPattern = Structure.DeserializeInt<ZoneOutputPattern>(stream, typeof(byte));
            _outputPattern = Structure.DeserializeInt<ZoneOutputPattern>(stream, typeof(byte));
        }

        /// <summary>
        /// Only InitFields; this entry has no array to allocate.
        /// </summary>
        public void Init()
        {
            Structure.InitFields(this);
        }
    }

    /// <summary>
    /// The zone record: a flash header followed by MaximumNumberOfZones ZoneData entries.
    /// </summary>
    internal sealed class Zone : IFlashRecord
    {
        private FlashHeader _header;
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }

        /// <summary>
        /// Inside Zone, ZoneData in a type position names the entry class and as an expression
        /// names this property; both uses appear below.
        /// </summary>
        private ZoneData[] _zoneData;
        public ZoneData[] ZoneData
        {
            get => _zoneData;
            set => _zoneData = value;
        }

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // PanelFlash.Zone is the outer type holding the count, since bare Zone is this class;
            // the count passed is always the constant, not the array length.
            Structure.SerializeArray<ZoneData>(stream, _zoneData, PanelFlash.Zone.MaximumNumberOfZones);
        }

        public void Deserialize(Stream stream)
        {
            // A new header is built before reading, so a header object a caller held is not
            // changed.
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _zoneData = Structure.DeserializeArray<ZoneData>(stream, PanelFlash.Zone.MaximumNumberOfZones);
        }

        /// <summary>
        /// InitFields runs first, then ZoneData is replaced by a NewArray sized by
        /// MaximumNumberOfZones, whatever InitFields left there.
        /// </summary>
        public void Init()
        {
            Structure.InitFields(this);
            ZoneData = Structure.NewArray<ZoneData>(PanelFlash.Zone.MaximumNumberOfZones);
        }
    }
}
