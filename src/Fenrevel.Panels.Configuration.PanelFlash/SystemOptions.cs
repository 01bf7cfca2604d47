/*
 * Holds the panel's system-wide settings and converts them to and from a fixed binary layout on a
 * stream. Serialize writes a header, the text fields, numeric settings, a block of holiday dates,
 * nested time and daylight-saving objects, and then further settings, all in one set order.
 * Deserialize reads the same sequence back. The two methods must agree field by field, because the
 * stream has no per-field markers and any mismatch shifts every later value. Init prepares a fresh
 * instance, including a holiday array of the fixed size.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class SystemOptions : IFlashRecord
    {
        #region Structure of the variables

        /// <summary>
        /// Number of Date slots in the holiday block. Serialize, Deserialize and Init all pass this
        /// count, so changing it moves the position of every field written after the holidays.
        /// </summary>
        public static readonly int TotalHolidayCount = 50;
        /// <summary>
        /// Fixed text width used only for the idle message, on both write and read.
        /// </summary>
        public static readonly int IdleMessageLength = 17;
        /// <summary>
        /// Fixed text width shared by the five leading strings and both SNTP server names. Changing
        /// it moves the position of every field after the first string.
        /// </summary>
        public static readonly int ExtendedTextLength = 41;

        /// <summary>
        /// Serialize calls into this without a null check, so it must be set before writing.
        /// Deserialize always replaces it with a new instance.
        /// </summary>
        private FlashHeader _header;
        /// <summary>
        /// Written at ExtendedTextLength like the other text fields, in the same stored form.
        /// </summary>
        private string _remoteAccessUsername;
        private string _remoteAccessPassword;
        private string _panelName;
        private string _defaultOutgoingEmailAddress;
        private string _defaultOutgoingPhoneNumber;
        /// <summary>
        /// Enum value written and read as a ushort, immediately after the five strings.
        /// </summary>
        private SystemOptionFlags _systemOptionFlags;
        private SystemDisplayOption _displayOption;
        private SlcBlinkOption _slcBlinkOption;
        private byte _timeZone;
        private byte _alarmVerificationTime;
        private byte _waterFlowDelay;
        private ushort _acReportDelay;
        private ushort _lowAcDoorHolderDelay;
        /// <summary>
        /// The record always reserves TotalHolidayCount entries. Serialize passes that constant to
        /// SerializeArray, not this array's Length.
        /// </summary>
        private Date[] _holidaySchedules;
        private byte _workWeek;
        /// <summary>
        /// These three TimeOfDay objects and the two DstDate fields below write their own bytes
        /// inline, in declaration order, between the work-week byte and the idle message.
        /// </summary>
        private TimeOfDay _nightStart;
        private TimeOfDay _nightEnd;
        private TimeOfDay _autoTestTime;
        private DstDate _dstStartDate;
        private DstDate _dstEndDate;
        private string _systemIdleMessage;
        private SystemFlags _systemFlags;
        private string _sntpServerOne;
        private string _sntpServerTwo;
        private ushort _databaseVersion;
        private byte _networkId;
        private byte _panelId;
        /// <summary>
        /// Held and written as a 32-bit unsigned value.
        /// </summary>
        private uint _lastUpdateTime;
        private VoiceFlags _voiceFlags;
        private ushort _controlLockoutPeriod;
        private ushort _autoRelinquishECSControlPeriod;
        /// <summary>
        /// Stored as a raw byte. The TimeZoneMinutes property reinterprets it as signed.
        /// </summary>
        private byte _timeZoneMinutes;
        private SystemLanguage _language;

        #endregion

        #region Properties of Elements

        public FlashHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public string RemoteAccessUsername
        {
            get { return _remoteAccessUsername; }
            set { _remoteAccessUsername = value; }
        }

        public string RemoteAccessPassword
        {
            get { return _remoteAccessPassword; }
            set { _remoteAccessPassword = value; }
        }

        public string PanelName
        {
            get { return _panelName; }
            set { _panelName = value; }
        }

        public string DefaultOutgoingEmailAddress
        {
            get { return _defaultOutgoingEmailAddress; }
            set { _defaultOutgoingEmailAddress = value; }
        }

        public string DefaultOutgoingPhoneNumber
        {
            get { return _defaultOutgoingPhoneNumber; }
            set { _defaultOutgoingPhoneNumber = value; }
        }

        public SystemOptionFlags SystemOptionFlags
        {
            get { return _systemOptionFlags; }
            set { _systemOptionFlags = value; }
        }

        public SystemDisplayOption DisplayOption
        {
            get { return _displayOption; }
            set { _displayOption = value; }
        }

        public SlcBlinkOption SlcBlinkOption
        {
            get { return _slcBlinkOption; }
            set { _slcBlinkOption = value; }
        }

        public byte TimeZone
        {
            get { return _timeZone; }
            set { _timeZone = value; }
        }

        public byte AlarmVerificationTime
        {
            get { return _alarmVerificationTime; }
            set { _alarmVerificationTime = value; }
        }

        public byte WaterFlowDelay
        {
            get { return _waterFlowDelay; }
            set { _waterFlowDelay = value; }
        }

        public ushort AcReportDelay
        {
            get { return _acReportDelay; }
            set { _acReportDelay = value; }
        }

        public ushort LowAcDoorHolderDelay
        {
            get { return _lowAcDoorHolderDelay; }
            set { _lowAcDoorHolderDelay = value; }
        }

        /// <summary>
        /// Returns the stored array reference itself, so element changes made by a caller are what
        /// Serialize later writes.
        /// </summary>
        public Date[] HolidaySchedules
        {
            get { return _holidaySchedules; }
            set { _holidaySchedules = value; }
        }

        public byte WorkWeek
        {
            get { return _workWeek; }
            set { _workWeek = value; }
        }

        /// <summary>
        /// Setting null here makes Serialize throw when it reaches this field.
        /// </summary>
        public TimeOfDay NightStart
        {
            get { return _nightStart; }
            set { _nightStart = value; }
        }

        public TimeOfDay NightEnd
        {
            get { return _nightEnd; }
            set { _nightEnd = value; }
        }

        public TimeOfDay AutoTestTime
        {
            get { return _autoTestTime; }
            set { _autoTestTime = value; }
        }

        public DstDate DstStartDate
        {
            get { return _dstStartDate; }
            set { _dstStartDate = value; }
        }

        public DstDate DstEndDate
        {
            get { return _dstEndDate; }
            set { _dstEndDate = value; }
        }

        public string SystemIdleMessage
        {
            get { return _systemIdleMessage; }
            set { _systemIdleMessage = value; }
        }

        public SystemFlags SystemFlags
        {
            get { return _systemFlags; }
            set { _systemFlags = value; }
        }

        public string SntpServerOne
        {
            get { return _sntpServerOne; }
            set { _sntpServerOne = value; }
        }

        public string SntpServerTwo
        {
            get { return _sntpServerTwo; }
            set { _sntpServerTwo = value; }
        }

        public ushort DatabaseVersion
        {
            get { return _databaseVersion; }
            set { _databaseVersion = value; }
        }

        public byte NetworkId
        {
            get { return _networkId; }
            set { _networkId = value; }
        }

        public byte PanelId
        {
            get { return _panelId; }
            set { _panelId = value; }
        }

        public uint LastUpdateTime
        {
            get { return _lastUpdateTime; }
            set { _lastUpdateTime = value; }
        }

        public VoiceFlags VoiceFlags
        {
            get { return _voiceFlags; }
            set { _voiceFlags = value; }
        }

        public ushort ControlLockoutPeriod
        {
            get { return _controlLockoutPeriod; }
            set { _controlLockoutPeriod = value; }
        }

        public ushort AutoRelinquishECSControlPeriod
        {
            get { return _autoRelinquishECSControlPeriod; }
            set { _autoRelinquishECSControlPeriod = value; }
        }

        /// <summary>
        /// The casts reinterpret the bits rather than range-checking them in the default unchecked
        /// context. For example, -30 is stored as byte 226 (256 - 30), and byte 226 is read back as
        /// -30.
        /// </summary>
        public sbyte TimeZoneMinutes
        {
            get { return (sbyte)_timeZoneMinutes; }
            set { _timeZoneMinutes = (byte) value; }
        }

        public SystemLanguage Language
        {
            get { return _language; }
            set { _language = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        /// <summary>
        /// The write order here defines the binary layout. Any field added or moved must be added
        /// or moved at the same point in Deserialize.
        /// </summary>
        public void Serialize(Stream stream)
        {
            // The header comes first, matching the first read in Deserialize.
            _header.Serialize(stream);
            Structure.SerializeString(stream, _remoteAccessUsername, ExtendedTextLength);
            Structure.SerializeString(stream, _remoteAccessPassword, ExtendedTextLength);
            Structure.SerializeString(stream, _panelName, ExtendedTextLength);
            Structure.SerializeString(stream, _defaultOutgoingEmailAddress, ExtendedTextLength);
            Structure.SerializeString(stream, _defaultOutgoingPhoneNumber, ExtendedTextLength);
            Structure.SerializeInt(stream, _systemOptionFlags, typeof (ushort));
            Structure.SerializeInt(stream, _displayOption, typeof (byte));
            Structure.SerializeInt(stream, _slcBlinkOption, typeof (byte));
            Structure.SerializeInt(stream, _timeZone, typeof (byte));
            Structure.SerializeInt(stream, _alarmVerificationTime, typeof (byte));
            Structure.SerializeInt(stream, _waterFlowDelay, typeof (byte));
            Structure.SerializeInt(stream, _acReportDelay, typeof (ushort));
            Structure.SerializeInt(stream, _lowAcDoorHolderDelay, typeof (ushort));
            // Writes the holiday block using the fixed count, between the two ushort delays and
            // the work-week byte.
            Structure.SerializeArray(stream, _holidaySchedules, TotalHolidayCount);
            Structure.SerializeInt(stream, _workWeek, typeof (byte));
            // Each nested object writes itself. If one is null, a NullReferenceException is thrown
            // here after the earlier fields have already gone to the stream.
            _nightStart.Serialize(stream);
            _nightEnd.Serialize(stream);
            _autoTestTime.Serialize(stream);
            _dstStartDate.Serialize(stream);
            _dstEndDate.Serialize(stream);
            Structure.SerializeString(stream, _systemIdleMessage, IdleMessageLength);
            Structure.SerializeInt(stream, _systemFlags, typeof (ushort));
            Structure.SerializeString(stream, _sntpServerOne, ExtendedTextLength);
            Structure.SerializeString(stream, _sntpServerTwo, ExtendedTextLength);
            Structure.SerializeInt(stream, _databaseVersion, typeof (ushort));
            Structure.SerializeInt(stream, _networkId, typeof (byte));
            Structure.SerializeInt(stream, _panelId, typeof (byte));
            Structure.SerializeInt(stream, _lastUpdateTime, typeof (uint));
            Structure.SerializeInt(stream, _voiceFlags, typeof (ushort));
            Structure.SerializeInt(stream, _controlLockoutPeriod, typeof (ushort));
            Structure.SerializeInt(stream, _autoRelinquishECSControlPeriod, typeof (ushort));
            // A negative minute offset goes out as its two's-complement byte because the field
            // holds the raw value.
            Structure.SerializeInt(stream, _timeZoneMinutes, typeof (byte));
            Structure.SerializeInt(stream, _language, typeof (byte));
        }

        /// <summary>
        /// Every field is overwritten and every nested object is newly created, so calling Init
        /// first is not required. It reads exactly the sequence Serialize writes.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            // A new header instance means a header obtained earlier through the Header property
            // keeps its old values.
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _remoteAccessUsername = Structure.DeserializeString(stream, ExtendedTextLength);
            _remoteAccessPassword = Structure.DeserializeString(stream, ExtendedTextLength);
            _panelName = Structure.DeserializeString(stream, ExtendedTextLength);
            _defaultOutgoingEmailAddress = Structure.DeserializeString(stream, ExtendedTextLength);
            _defaultOutgoingPhoneNumber = Structure.DeserializeString(stream, ExtendedTextLength);
            _systemOptionFlags = Structure.DeserializeInt<SystemOptionFlags>(stream, typeof (ushort));
            _displayOption = Structure.DeserializeInt<SystemDisplayOption>(stream, typeof (byte));
            _slcBlinkOption = Structure.DeserializeInt<SlcBlinkOption>(stream, typeof (byte));
            _timeZone = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _alarmVerificationTime = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _waterFlowDelay = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _acReportDelay = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            _lowAcDoorHolderDelay = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            // Reads exactly TotalHolidayCount dates, matching the fixed count used on write.
            _holidaySchedules = Structure.DeserializeArray<Date>(stream, TotalHolidayCount);
            _workWeek = Structure.DeserializeInt<byte>(stream, typeof (byte));
            // Fresh nested instances are created before reading, so objects previously handed out
            // through the properties are not changed in place.
            _nightStart = new TimeOfDay();
            _nightStart.Deserialize(stream);
            _nightEnd = new TimeOfDay();
            _nightEnd.Deserialize(stream);
            _autoTestTime = new TimeOfDay();
            _autoTestTime.Deserialize(stream);
            _dstStartDate = new DstDate();
            _dstStartDate.Deserialize(stream);
            _dstEndDate = new DstDate();
            _dstEndDate.Deserialize(stream);
            _systemIdleMessage = Structure.DeserializeString(stream, IdleMessageLength);
            _systemFlags = Structure.DeserializeInt<SystemFlags>(stream, typeof (ushort));
            _sntpServerOne = Structure.DeserializeString(stream, ExtendedTextLength);
            _sntpServerTwo = Structure.DeserializeString(stream, ExtendedTextLength);
            _databaseVersion = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            _networkId = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _panelId = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _lastUpdateTime = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _voiceFlags = Structure.DeserializeInt<VoiceFlags>(stream, typeof (ushort));
            _controlLockoutPeriod = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            _autoRelinquishECSControlPeriod = Structure.DeserializeInt<ushort>(stream, typeof (ushort));
            // Read as an unsigned byte. The signed view is applied only by the TimeZoneMinutes
            // property.
            _timeZoneMinutes = Structure.DeserializeInt<byte>(stream, typeof (byte));
            _language = Structure.DeserializeInt<SystemLanguage>(stream, typeof (byte));
        }

        /// <summary>
        /// Prepares an instance for use without reading a stream.
        /// </summary>
        public void Init()
        {
            Structure.InitFields(this);
            // Runs after InitFields, so the holiday array always ends up as a new array of
            // TotalHolidayCount entries, whatever InitFields left there.
            HolidaySchedules = Structure.NewArray<Date>(TotalHolidayCount);
        }

        #endregion

    }
}
