/*
 * Holds a month and day-of-month pair written as two single bytes, month first. Per the field
 * notes, 0 in either field is not a usable value, but nothing here enforces the 1..12 or 1..31
 * ranges.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class Date: IFlashSerializable
	{
		private byte _month; // 1..12 (0=DO NOT USE)
		private byte _dayOfMonth; // 1..31 (0=DO NOT USE)
		
		public byte Month
		{
			get => _month;
			set => _month = value;
		}

		public byte DayOfMonth
		{
			get => _dayOfMonth;
			set => _dayOfMonth = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeInt(stream, _month, typeof(byte));
			Structure.SerializeInt(stream, _dayOfMonth, typeof(byte));
		}

		public void Deserialize(Stream stream)
		{
			_month = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_dayOfMonth = Structure.DeserializeInt<byte>(stream, typeof(byte));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
