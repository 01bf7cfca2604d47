/*
 * Holds the schedule kept inside smoke control zone options: how often it recurs, the month, date
 * and day of week, and the start time. Serialize writes frequency (1 byte), month (2 bytes), date
 * and day of week (1 byte each) and then the TimeOfDay, and Deserialize reads them back in that
 * order.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	public sealed class SmokeControlSchedule : IFlashSerializable {
		/// <summary>
		/// Describes occurrences of schedule.
		/// </summary>
		private Frequency _frequency;

		private Month _month;

		private byte _dateOfMonth;

		private DayOfWeek _dayOfWeek;

		/// <summary>
		/// Time when zone will activate networked functions. 3 bytes array (1 flags + 2 unsigned).
		/// </summary>
		private TimeOfDay _startTime;

		public Frequency Frequency {
			get => _frequency;
			set => _frequency = value;
		}

		public Month Month {
			get => _month;
			set => _month = value;
		}

		public byte DateOfMonth {
			get => _dateOfMonth;
			set => _dateOfMonth = value;
		}

		public DayOfWeek DayOfWeek {
			get => _dayOfWeek;
			set => _dayOfWeek = value;
		}

		public TimeOfDay StartTime {
			get => _startTime;
			set => _startTime = value;
		}

		#region IFlashSerializable Members

		public void Serialize(Stream stream) {
			Structure.SerializeInt(stream, _frequency, typeof(byte));
			// Month takes two bytes while its neighbours take one, so the start time begins five
			// bytes in: 1 + 2 + 1 + 1 = 5.
			Structure.SerializeInt(stream, _month, typeof(ushort));
			Structure.SerializeInt(stream, _dateOfMonth, typeof(byte));
			Structure.SerializeInt(stream, _dayOfWeek, typeof(byte));
			_startTime.Serialize(stream);
		}

		public void Deserialize(Stream stream) {
			_frequency = Structure.DeserializeInt<Frequency>(stream, typeof(byte));
			_month = Structure.DeserializeInt<Month>(stream, typeof(ushort));
			_dateOfMonth = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_dayOfWeek = Structure.DeserializeInt<DayOfWeek>(stream, typeof(byte));
			// A new TimeOfDay is created before reading, so the start time is filled only from the
			// stream.
			_startTime = new TimeOfDay();
			_startTime.Deserialize(stream);
		}

		public void Init() {
			Structure.InitFields(this);
		}

		#endregion
	}
}
