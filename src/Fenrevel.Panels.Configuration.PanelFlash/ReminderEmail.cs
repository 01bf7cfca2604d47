using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents Reminder Email flash record.
	/// </summary>
	public sealed class ReminderEmail : IFlashSerializable {
		/// <summary>
		/// Maximum amount of ReminderEmailRecipients.
		/// </summary>
		public static readonly int MaximumReminderEmailRecipients = 20;

		/// <summary>
		/// Length of the ReminderEmailSubject string.
		/// </summary>
		public static readonly int ReminderEmailSubjectLength = 41;

		/// <summary>
		/// Reminder frequency.
		/// </summary>
		private Frequency _frequency;

		private Month _month;

		/// <summary>
		/// Day of Month in binary format. 1 byte allocated by this field.
		/// If 0xFF, this field is disabled.
		/// </summary>
		private byte _dayOfMonth;

		private DayOfWeek _dayOfWeek;

		/// <summary>
		/// Time of day in binary format. 3 bytes allocated by this field.
		/// If all fields are 0xFF, this field is disabled.
		/// </summary>
		private TimeOfDay _reminderTime;

		/// <summary>
		/// Position of email body from start of ETI record to start of email body.
		/// </summary>
		private ushort _emailBodyIndex;

		/// <summary>
		/// Length of email body (in character bytes).
		/// </summary>
		private ushort _emailBodyLength;

		/// <summary>
		/// Reminder Email Flags. 2 bytes allocated by this field.
		/// Reserved.
		/// </summary>
		private ReminderEmailFlags _flags;

		/// <summary>
		/// Array of reminder email recipients. As much as 20 contacts allocated in memory.
		/// If ContactId or Recipient types are 0xFF, it means that such Contact/Receiptent
		/// does not exists.
		/// </summary>
		private byte[] _reminderEmailRecipients;

		/// <summary>
		/// Reminder email subject.
		///
		/// Reminder Email Subjects string.
		/// String size is 41 bytes.
		/// </summary>
		private string _reminderEmailSubject;

		public Frequency Frequency {
			get => _frequency;
			set => _frequency = value;
		}

		public Month Month {
			get => _month;
			set => _month = value;
		}

		public byte DayOfMonth {
			get => _dayOfMonth;
			set => _dayOfMonth = value;
		}

		public DayOfWeek DayOfWeek {
			get => _dayOfWeek;
			set => _dayOfWeek = value;
		}

		public TimeOfDay ReminderTime {
			get => _reminderTime;
			set => _reminderTime = value;
		}

		public ushort EmailBodyIndex {
			get => _emailBodyIndex;
			set => _emailBodyIndex = value;
		}

		public ushort EmailBodyLength {
			get => _emailBodyLength;
			set => _emailBodyLength = value;
		}

		public ReminderEmailFlags Flags {
			get => _flags;
			set => _flags = value;
		}

		public byte[] ReminderEmailRecipients {
			get => _reminderEmailRecipients;
			set => _reminderEmailRecipients = value;
		}

		public string ReminderEmailSubject {
			get => _reminderEmailSubject;
			set => _reminderEmailSubject = value;
		}

		#region IFlashSerializable Members

		/// <summary>
		/// Writes the fields in a fixed order and width; Deserialize must read them back in exactly
		/// the same order, or every later field shifts.
		/// </summary>
		public void Serialize(Stream stream) {
			Structure.SerializeInt(stream, _frequency, typeof(byte));
			// Month takes 2 bytes on the wire while the fields around it take 1, so both methods
			// must keep ushort here.
			Structure.SerializeInt(stream, _month, typeof(ushort));
			Structure.SerializeInt(stream, _dayOfMonth, typeof(byte));
			Structure.SerializeInt(stream, _dayOfWeek, typeof(byte));
			_reminderTime.Serialize(stream);
			Structure.SerializeInt(stream, _emailBodyIndex, typeof(ushort));
			Structure.SerializeInt(stream, _emailBodyLength, typeof(ushort));
			Structure.SerializeInt(stream, _flags, typeof(ushort));
			// Always writes 20 one-byte entries, so the recipient block has the same size however
			// many recipients are in use.
			Structure.SerializeIntArray(
				stream,
				_reminderEmailRecipients,
				MaximumReminderEmailRecipients,
				typeof(byte)
			);
			// The subject always fills 41 bytes, which keeps the record's total size fixed.
			Structure.SerializeString(stream, _reminderEmailSubject, ReminderEmailSubjectLength);
		}

		public void Deserialize(Stream stream) {
			_frequency = Structure.DeserializeInt<Frequency>(stream, typeof(byte));
			_month = Structure.DeserializeInt<Month>(stream, typeof(ushort));
			_dayOfMonth = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_dayOfWeek = Structure.DeserializeInt<DayOfWeek>(stream, typeof(byte));
			// A fresh TimeOfDay is created before reading, so the stream alone fills the time and
			// no earlier value carries over.
			_reminderTime = new TimeOfDay();
			_reminderTime.Deserialize(stream);
			_emailBodyIndex = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_emailBodyLength = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_flags = Structure.DeserializeInt<ReminderEmailFlags>(stream, typeof(ushort));
			_reminderEmailRecipients = Structure.DeserializeIntArray<byte>(
				stream,
				MaximumReminderEmailRecipients,
				typeof(byte)
			);
			_reminderEmailSubject = Structure.DeserializeString(stream, ReminderEmailSubjectLength);
		}

		/// <summary>
		/// Init must run InitFields first; the recipient array assigned after it then holds 20
		/// zeroed entries ready to serialize.
		/// </summary>
		public void Init() {
			Structure.InitFields(this);
			ReminderEmailRecipients = new byte[MaximumReminderEmailRecipients];
		}

		#endregion
	}
}
