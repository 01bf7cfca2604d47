/*
 * Holds scheduled email reporting settings: a FlashHeader, MaximumEmailReportEntries report
 * entries, a delivery time of day, a day-of-week byte and a day-of-month byte. Serialize and
 * Deserialize use the same order, and Deserialize creates the header and the TimeOfDay before
 * reading into them. Init allocates the entry array at its fixed size.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class EmailReporting : IFlashRecord
	{
		public static readonly int MaximumEmailReportEntries = 20;
		private FlashHeader _header;
		private EmailReportTableEntry[] _emailReports;
		private TimeOfDay _periodicReportDeliveryTime;
		/// <summary>
		/// Converted to and from a single byte in the stream.
		/// </summary>
		private DayOfWeek _daysOfWeekForReports; // byte
		private byte _dayOfMonth; // 0..31, 0=do not send

		public FlashHeader Header
		{
			get => _header;
			set => _header = value;
		}

		public EmailReportTableEntry[] EmailReports
		{
			get => _emailReports;
			set => _emailReports = value;
		}

		public TimeOfDay PeriodicReportDeliveryTime
		{
			get => _periodicReportDeliveryTime;
			set => _periodicReportDeliveryTime = value;
		}

		public DayOfWeek DaysOfWeekForReports
		{
			get => _daysOfWeekForReports;
			set => _daysOfWeekForReports = value;
		}

		public byte DayOfMonth
		{
			get => _dayOfMonth;
			set => _dayOfMonth = value;
		}

		public void Serialize(Stream stream)
		{
			_header.Serialize(stream);
			Structure.SerializeArray(stream, _emailReports, MaximumEmailReportEntries);
			_periodicReportDeliveryTime.Serialize(stream);
			Structure.SerializeInt(stream, _daysOfWeekForReports, typeof(byte));
			// This is the record's last field. A day of 0 is written as is, because the
			// do-not-send rule from the field note is not applied here.
			Structure.SerializeInt(stream, _dayOfMonth, typeof(byte));
		}

		public void Deserialize(Stream stream)
		{
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_emailReports = Structure.DeserializeArray<EmailReportTableEntry>(stream, MaximumEmailReportEntries);
			_periodicReportDeliveryTime = new TimeOfDay();
			_periodicReportDeliveryTime.Deserialize(stream);
			_daysOfWeekForReports = Structure.DeserializeInt<DayOfWeek>(stream, typeof(byte));
			_dayOfMonth = Structure.DeserializeInt<byte>(stream, typeof(byte));
		}

		public void Init()
		{
			this.InitFields();
			EmailReports = Structure.NewArray<EmailReportTableEntry>(MaximumEmailReportEntries);
		}
	}
}
