/*
 * Carries carbon monoxide readings for a point and serializes them as nine strings: current and
 * peak values, a timer and peak pair for each of three concentration levels, and remaining life.
 * To writes tags 0 through 8 in field order, and From reads the same tags into the backing fields,
 * with empty strings as defaults on both sides. InformationPointStruct creates one of these over
 * its own buffer and writes or reads it right after its tag 11.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

#pragma warning disable 0219
#pragma warning disable 0162

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	public class InformationPointCOStruct : Message
	{
		public const ushort MessageEnum = 21;
		public const uint ProtocolVersion = 20;
		private string _Current;
		public string Current
		{
			get { return _Current; }
			set { _Current = value; }
		}

		private string _Peak;
		public string Peak
		{
			get { return _Peak; }
			set { _Peak = value; }
		}

		/// <summary>
		/// The timer and peak values for each level sit in adjacent tags: the 70 ppm pair at 2 and
		/// 3, the 150 ppm pair at 4 and 5, and the 400 ppm pair at 6 and 7.
		/// </summary>
		private string _SeventyPPMTimer;
		public string SeventyPPMTimer
		{
			get { return _SeventyPPMTimer; }
			set { _SeventyPPMTimer = value; }
		}

		private string _SeventyPPMPeak;
		public string SeventyPPMPeak
		{
			get { return _SeventyPPMPeak; }
			set { _SeventyPPMPeak = value; }
		}

		private string _OneFiftyPPMTimer;
		public string OneFiftyPPMTimer
		{
			get { return _OneFiftyPPMTimer; }
			set { _OneFiftyPPMTimer = value; }
		}

		private string _OneFiftyPPMPeak;
		public string OneFiftyPPMPeak
		{
			get { return _OneFiftyPPMPeak; }
			set { _OneFiftyPPMPeak = value; }
		}

		private string _FourHundredPPMTimer;
		public string FourHundredPPMTimer
		{
			get { return _FourHundredPPMTimer; }
			set { _FourHundredPPMTimer = value; }
		}

		private string _FourHundredPPMPeak;
		public string FourHundredPPMPeak
		{
			get { return _FourHundredPPMPeak; }
			set { _FourHundredPPMPeak = value; }
		}

		private string _LifeRemaining;
		public string LifeRemaining
		{
			get { return _LifeRemaining; }
			set { _LifeRemaining = value; }
		}

		/// <summary>
		/// Empty strings here match the empty default given to every read in From, so the
		/// constructor and From agree on each field's starting value.
		/// </summary>
		public InformationPointCOStruct(ProtocolBuffer buffer) : base(buffer)
		{
			_Current = string.Empty;
			_Peak = string.Empty;
			_SeventyPPMTimer = string.Empty;
			_SeventyPPMPeak = string.Empty;
			_OneFiftyPPMTimer = string.Empty;
			_OneFiftyPPMPeak = string.Empty;
			_FourHundredPPMTimer = string.Empty;
			_FourHundredPPMPeak = string.Empty;
			_LifeRemaining = string.Empty;
		}

		/// <summary>
		/// No outer tag is written here; when this record is nested, the enclosing message puts its
		/// own tag first, and these inner tags 0 to 8 follow it.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Writer.PutValue(ref success, 0, Current);
			Writer.PutValue(ref success, 1, Peak);
			Writer.PutValue(ref success, 2, SeventyPPMTimer);
			Writer.PutValue(ref success, 3, SeventyPPMPeak);
			Writer.PutValue(ref success, 4, OneFiftyPPMTimer);
			Writer.PutValue(ref success, 5, OneFiftyPPMPeak);
			Writer.PutValue(ref success, 6, FourHundredPPMTimer);
			Writer.PutValue(ref success, 7, FourHundredPPMPeak);
			Writer.PutValue(ref success, 8, LifeRemaining);
		}

		public override void From(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Reader.GetValue(ref success, 0, ref _Current, false, "");
			Reader.GetValue(ref success, 1, ref _Peak, false, "");
			Reader.GetValue(ref success, 2, ref _SeventyPPMTimer, false, "");
			Reader.GetValue(ref success, 3, ref _SeventyPPMPeak, false, "");
			Reader.GetValue(ref success, 4, ref _OneFiftyPPMTimer, false, "");
			Reader.GetValue(ref success, 5, ref _OneFiftyPPMPeak, false, "");
			Reader.GetValue(ref success, 6, ref _FourHundredPPMTimer, false, "");
			Reader.GetValue(ref success, 7, ref _FourHundredPPMPeak, false, "");
			Reader.GetValue(ref success, 8, ref _LifeRemaining, false, "");
		}
	}
}
