/*
 * Holds a month byte and a SundayOfDst byte, written and read in that order as two single bytes.
 * Neither value is range-checked here.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class DstDate : IFlashSerializable
	{
		private byte _month;
		private byte _sundayOfDst;

		public byte Month
		{
			get => _month;
			set => _month = value;
		}

		public byte SundayOfDst
		{
			get => _sundayOfDst;
			set => _sundayOfDst = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeInt(stream, _month, typeof(byte));
			Structure.SerializeInt(stream, _sundayOfDst, typeof(byte));
		}

		public void Deserialize(Stream stream)
		{
			_month = Structure.DeserializeInt<byte>(stream, typeof(byte));
			_sundayOfDst = Structure.DeserializeInt<byte>(stream, typeof(byte));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
