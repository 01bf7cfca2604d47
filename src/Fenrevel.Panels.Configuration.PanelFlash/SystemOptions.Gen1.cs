/*
 * Describes the panel-wide options record: a flash header, five fixed-length text fields, option
 * and display bytes, timing values, a fixed-count holiday array, a work-week byte, three times of
 * day, two daylight-saving dates and an idle message. Serialize and Deserialize walk the same
 * fields in the same order with the same widths, so the byte layout is set by the order of calls
 * in those two methods. Init prepares a fresh record for building from scratch.
 */
using System;
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// One bit per day, Sunday 0x01 up to Saturday 0x40, so any set of days fits in a byte and all
    /// seven are 0x7F. Unlike System.DayOfWeek, Sunday is 1, not 0, and inside this namespace the
    /// bare name resolves to this enum rather than the System one.
    /// </summary>
    [Flags]
    public enum DayOfWeek : byte
    {
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }
}

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1
{
    /// <summary>
    /// In-memory form of the options record; each property is a plain pass-through to its field
    /// with no range checks, so any value of the field type is accepted.
    /// </summary>
    internal sealed class SystemOptions : IFlashRecord
    {
        private FlashHeader _header;
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }

        /// <summary>
        /// This and the next four strings all use ExtendedTextLength on the stream.
        /// </summary>
        private string _remoteAccessUsername;
        public string RemoteAccessUsername
        {
            get => _remoteAccessUsername;
            set => _remoteAccessUsername = value;
        }

        private string _remoteAccessPassword;
        public string RemoteAccessPassword
        {
            get => _remoteAccessPassword;
            set => _remoteAccessPassword = value;
        }

        private string _panelName;
        public string PanelName
        {
            get => _panelName;
            set => _panelName = value;
        }

        private string _defaultOutgoingEmailAddress;
        public string DefaultOutgoingEmailAddress
        {
            get => _defaultOutgoingEmailAddress;
            set => _defaultOutgoingEmailAddress = value;
        }

        private string _defaultOutgoingPhoneNumber;
        public string DefaultOutgoingPhoneNumber
        {
            get => _defaultOutgoingPhoneNumber;
            set => _defaultOutgoingPhoneNumber = value;
        }

        /// <summary>
        /// Held as the SystemOptionFlags enum but written and read with a ushort width.
        /// </summary>
        private SystemOptionFlags _systemOptionFlags;
        public SystemOptionFlags SystemOptionFlags
        {
            get => _systemOptionFlags;
            set => _systemOptionFlags = value;
        }

        /// <summary>
        /// Both this and the SLC blink option use a byte width on the stream.
        /// </summary>
        private SystemDisplayOption _displayOption;
        public SystemDisplayOption DisplayOption
        {
            get => _displayOption;
            set => _displayOption = value;
        }

        private SlcBlinkOption _slcBlinkOption;
        public SlcBlinkOption SlcBlinkOption
        {
            get => _slcBlinkOption;
            set => _slcBlinkOption = value;
        }

        /// <summary>
        /// Raw byte; the code applies no interpretation or range to it.
        /// </summary>
        private byte _timeZone;
        public byte TimeZone
        {
            get => _timeZone;
            set => _timeZone = value;
        }

        private byte _alarmVerificationTime;
        public byte AlarmVerificationTime
        {
            get => _alarmVerificationTime;
            set => _alarmVerificationTime = value;
        }

        private byte _waterFlowDelay;
        public byte WaterFlowDelay
        {
            get => _waterFlowDelay;
            set => _waterFlowDelay = value;
        }

        /// <summary>
        /// This and the next delay are ushort, unlike the byte-wide values above, and keep that
        /// width on the stream.
        /// </summary>
        private ushort _acReportDelay;
        public ushort AcReportDelay
        {
            get => _acReportDelay;
            set => _acReportDelay = value;
        }

        private ushort _lowAcDoorHolderDelay;
        public ushort LowAcDoorHolderDelay
        {
            get => _lowAcDoorHolderDelay;
            set => _lowAcDoorHolderDelay = value;
        }

        /// <summary>
        /// Read and written with the fixed count PanelFlash.SystemOptions.TotalHolidayCount; the
        /// count passed is always the constant, not the current array length.
        /// </summary>
        private Date[] _holidaySchedules;
        public Date[] HolidaySchedules
        {
            get => _holidaySchedules;
            set => _holidaySchedules = value;
        }

        /// <summary>
        /// Stored as a raw byte rather than as the DayOfWeek flags type.
        /// </summary>
        private byte _workWeek;
        public byte WorkWeek
        {
            get => _workWeek;
            set => _workWeek = value;
        }

        private TimeOfDay _nightStart;
        public TimeOfDay NightStart
        {
            get => _nightStart;
            set => _nightStart = value;
        }

        private TimeOfDay _nightEnd;
        public TimeOfDay NightEnd
        {
            get => _nightEnd;
            set => _nightEnd = value;
        }

        private TimeOfDay _autoTestTime;
        public TimeOfDay AutoTestTime
        {
            get => _autoTestTime;
            set => _autoTestTime = value;
        }

        private DstDate _dstStartDate;
        public DstDate DstStartDate
        {
            get => _dstStartDate;
            set => _dstStartDate = value;
        }

        private DstDate _dstEndDate;
        public DstDate DstEndDate
        {
            get => _dstEndDate;
            set => _dstEndDate = value;
        }

        /// <summary>
        /// Uses IdleMessageLength, the only string here not using ExtendedTextLength.
        /// </summary>
        private string _systemIdleMessage;
        public string SystemIdleMessage
        {
            get => _systemIdleMessage;
            set => _systemIdleMessage = value;
        }

        /// <summary>
        /// Order and widths here must match Deserialize call for call; moving or resizing one field
        /// shifts every field after it.
        /// </summary>
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            Structure.SerializeString(stream, _remoteAccessUsername, PanelFlash.SystemOptions.ExtendedTextLength);
            Structure.SerializeString(stream, _remoteAccessPassword, PanelFlash.SystemOptions.ExtendedTextLength);
            Structure.SerializeString(stream, _panelName, PanelFlash.SystemOptions.ExtendedTextLength);
            Structure.SerializeString(stream, _defaultOutgoingEmailAddress, PanelFlash.SystemOptions.ExtendedTextLength);
            Structure.SerializeString(stream, _defaultOutgoingPhoneNumber, PanelFlash.SystemOptions.ExtendedTextLength);
            Structure.SerializeInt(stream, _systemOptionFlags, typeof(ushort));
            Structure.SerializeInt(stream, _displayOption, typeof(byte));
            Structure.SerializeInt(stream, _slcBlinkOption, typeof(byte));
            Structure.SerializeInt(stream, _timeZone, typeof(byte));
            Structure.SerializeInt(stream, _alarmVerificationTime, typeof(byte));
            Structure.SerializeInt(stream, _waterFlowDelay, typeof(byte));
            Structure.SerializeInt(stream, _acReportDelay, typeof(ushort));
            Structure.SerializeInt(stream, _lowAcDoorHolderDelay, typeof(ushort));
            Structure.SerializeArray<Date>(stream, _holidaySchedules, PanelFlash.SystemOptions.TotalHolidayCount);
            Structure.SerializeInt(stream, _workWeek, typeof(byte));
            // These nested values write themselves in place, so their own layouts are part of this
            // record's layout, between the work-week byte and the idle message.
            _nightStart.Serialize(stream);
            _nightEnd.Serialize(stream);
            _autoTestTime.Serialize(stream);
            _dstStartDate.Serialize(stream);
            _dstEndDate.Serialize(stream);
            Structure.SerializeString(stream, _systemIdleMessage, PanelFlash.SystemOptions.IdleMessageLength);
        }

        /// <summary>
        /// The header and the time and date fields are built as new objects before reading, so
        /// instances a caller obtained earlier from the properties are left as they were.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);

            _remoteAccessUsername = Structure.DeserializeString(stream, PanelFlash.SystemOptions.ExtendedTextLength);
            _remoteAccessPassword = Structure.DeserializeString(stream, PanelFlash.SystemOptions.ExtendedTextLength);
            _panelName = Structure.DeserializeString(stream, PanelFlash.SystemOptions.ExtendedTextLength);
            _defaultOutgoingEmailAddress = Structure.DeserializeString(stream, PanelFlash.SystemOptions.ExtendedTextLength);
            _defaultOutgoingPhoneNumber = Structure.DeserializeString(stream, PanelFlash.SystemOptions.ExtendedTextLength);
            _systemOptionFlags = Structure.DeserializeInt<SystemOptionFlags>(stream, typeof(ushort));
            _displayOption = Structure.DeserializeInt<SystemDisplayOption>(stream, typeof(byte));
            _slcBlinkOption = Structure.DeserializeInt<SlcBlinkOption>(stream, typeof(byte));
            _timeZone = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _alarmVerificationTime = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _waterFlowDelay = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _acReportDelay = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _lowAcDoorHolderDelay = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _holidaySchedules = Structure.DeserializeArray<Date>(stream, PanelFlash.SystemOptions.TotalHolidayCount);
            _workWeek = Structure.DeserializeInt<byte>(stream, typeof(byte));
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
            // The idle message is the last field, read with its own length constant.
            _systemIdleMessage = Structure.DeserializeString(stream, PanelFlash.SystemOptions.IdleMessageLength);
        }

        /// <summary>
        /// InitFields runs first, then HolidaySchedules is replaced with the array NewArray builds
        /// for TotalHolidayCount, whatever InitFields left there.
        /// </summary>
        public void Init()
        {
            Structure.InitFields(this);

            HolidaySchedules = Structure.NewArray<Date>(PanelFlash.SystemOptions.TotalHolidayCount);
        }
    }
}
