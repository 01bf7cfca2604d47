/*
 * Holds one zone's configuration: its number, style, flags and alarm count, detector
 * sensitivities, a series of timers, output patterns, a test schedule, a validation time and two
 * option settings. To writes all twenty-eight fields under tags 0 to 27 in declaration order, and
 * From reads the same tags back into the private backing fields, so a field's tag must change in
 * both methods or in neither. Only ZoneNumber (a uint) and Flags and AlarmCount (bytes) are
 * numeric. Every other setting, timers and switches included, travels as text, so no parsing, unit
 * handling or range checking happens here.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

#pragma warning disable 0219
#pragma warning disable 0162

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	public class InformationZoneStruct : Message
	{
		/// <summary>
		/// Message identifier for zones, distinct from the values used by the point, sensor, CO and
		/// settings messages.
		/// </summary>
		public const ushort MessageEnum = 22;
		public const uint ProtocolVersion = 20;
		/// <summary>
		/// Numeric zone identifier written under tag 0 with a default of 0, so a zone left at 0
		/// writes the same value as one never numbered.
		/// </summary>
		private uint _ZoneNumber;
		public uint ZoneNumber
		{
			get { return _ZoneNumber; }
			set { _ZoneNumber = value; }
		}

		private string _Style;
		public string Style
		{
			get { return _Style; }
			set { _Style = value; }
		}

		private string _AbortSwitchStyle;
		public string AbortSwitchStyle
		{
			get { return _AbortSwitchStyle; }
			set { _AbortSwitchStyle = value; }
		}

		/// <summary>
		/// Raw byte value; no bit within it is named or tested in this class.
		/// </summary>
		private byte _Flags;
		public byte Flags
		{
			get { return _Flags; }
			set { _Flags = value; }
		}

		/// <summary>
		/// Stored as a byte, so it holds only 0 to 255.
		/// </summary>
		private byte _AlarmCount;
		public byte AlarmCount
		{
			get { return _AlarmCount; }
			set { _AlarmCount = value; }
		}

		/// <summary>
		/// The day, night, heat, combined heat and low-temperature heat sensitivities are strings
		/// in tags 5 through 9.
		/// </summary>
		private string _DaySensitivity;
		public string DaySensitivity
		{
			get { return _DaySensitivity; }
			set { _DaySensitivity = value; }
		}

		private string _NightSensitivity;
		public string NightSensitivity
		{
			get { return _NightSensitivity; }
			set { _NightSensitivity = value; }
		}

		private string _HeatSensitivity;
		public string HeatSensitivity
		{
			get { return _HeatSensitivity; }
			set { _HeatSensitivity = value; }
		}

		private string _ComboHeatSensitivity;
		public string ComboHeatSensitivity
		{
			get { return _ComboHeatSensitivity; }
			set { _ComboHeatSensitivity = value; }
		}

		private string _LowTempHeatSensitivity;
		public string LowTempHeatSensitivity
		{
			get { return _LowTempHeatSensitivity; }
			set { _LowTempHeatSensitivity = value; }
		}

		/// <summary>
		/// The timer fields from here through ActivationDelaySecTimer (tags 10 to 17) are text. The
		/// Sec and Min parts of their names are not enforced, so whatever unit a caller puts in the
		/// string passes through unchanged.
		/// </summary>
		private string _PredischargeSecTimer;
		public string PredischargeSecTimer
		{
			get { return _PredischargeSecTimer; }
			set { _PredischargeSecTimer = value; }
		}

		private string _ManRelPredischargeSecTimer;
		public string ManRelPredischargeSecTimer
		{
			get { return _ManRelPredischargeSecTimer; }
			set { _ManRelPredischargeSecTimer = value; }
		}

		private string _SoakTime;
		public string SoakTime
		{
			get { return _SoakTime; }
			set { _SoakTime = value; }
		}

		private string _AutoSilenceMinTimer;
		public string AutoSilenceMinTimer
		{
			get { return _AutoSilenceMinTimer; }
			set { _AutoSilenceMinTimer = value; }
		}

		private string _AutoUnsilenceMinTimer;
		public string AutoUnsilenceMinTimer
		{
			get { return _AutoUnsilenceMinTimer; }
			set { _AutoUnsilenceMinTimer = value; }
		}

		private string _SilenceInhibitMinTimer;
		public string SilenceInhibitMinTimer
		{
			get { return _SilenceInhibitMinTimer; }
			set { _SilenceInhibitMinTimer = value; }
		}

		private string _RestoreDelaySecTimer;
		public string RestoreDelaySecTimer
		{
			get { return _RestoreDelaySecTimer; }
			set { _RestoreDelaySecTimer = value; }
		}

		private string _ActivationDelaySecTimer;
		public string ActivationDelaySecTimer
		{
			get { return _ActivationDelaySecTimer; }
			set { _ActivationDelaySecTimer = value; }
		}

		/// <summary>
		/// The two output patterns sit in tags 18 and 19, with the pre-discharge pattern first.
		/// </summary>
		private string _PredischargeOutputPattern;
		public string PredischargeOutputPattern
		{
			get { return _PredischargeOutputPattern; }
			set { _PredischargeOutputPattern = value; }
		}

		private string _OutputPattern;
		public string OutputPattern
		{
			get { return _OutputPattern; }
			set { _OutputPattern = value; }
		}

		/// <summary>
		/// The test schedule fields occupy tags 20 to 24 (frequency, months, day of month, days and
		/// time), each stored as free text.
		/// </summary>
		private string _TestFrequency;
		public string TestFrequency
		{
			get { return _TestFrequency; }
			set { _TestFrequency = value; }
		}

		private string _TestMonths;
		public string TestMonths
		{
			get { return _TestMonths; }
			set { _TestMonths = value; }
		}

		private string _TestDayOfMonth;
		public string TestDayOfMonth
		{
			get { return _TestDayOfMonth; }
			set { _TestDayOfMonth = value; }
		}

		private string _TestDays;
		public string TestDays
		{
			get { return _TestDays; }
			set { _TestDays = value; }
		}

		private string _TestTime;
		public string TestTime
		{
			get { return _TestTime; }
			set { _TestTime = value; }
		}

		private string _ValidationTime;
		public string ValidationTime
		{
			get { return _ValidationTime; }
			set { _ValidationTime = value; }
		}

		/// <summary>
		/// These option settings are held as strings rather than bools, in tags 26 and 27.
		/// </summary>
		private string _EnabledLEDStatusTracking;
		public string EnabledLEDStatusTracking
		{
			get { return _EnabledLEDStatusTracking; }
			set { _EnabledLEDStatusTracking = value; }
		}

		private string _AllowMultipleActivations;
		public string AllowMultipleActivations
		{
			get { return _AllowMultipleActivations; }
			set { _AllowMultipleActivations = value; }
		}

		/// <summary>
		/// Every string begins empty and every number at 0, matching the defaults passed to the
		/// reads in From, so a freshly built zone and the read defaults agree.
		/// </summary>
		public InformationZoneStruct(ProtocolBuffer buffer) : base(buffer)
		{
			_ZoneNumber = 0;
			_Style = string.Empty;
			_AbortSwitchStyle = string.Empty;
			_Flags = 0;
			_AlarmCount = 0;
			_DaySensitivity = string.Empty;
			_NightSensitivity = string.Empty;
			_HeatSensitivity = string.Empty;
			_ComboHeatSensitivity = string.Empty;
			_LowTempHeatSensitivity = string.Empty;
			_PredischargeSecTimer = string.Empty;
			_ManRelPredischargeSecTimer = string.Empty;
			_SoakTime = string.Empty;
			_AutoSilenceMinTimer = string.Empty;
			_AutoUnsilenceMinTimer = string.Empty;
			_SilenceInhibitMinTimer = string.Empty;
			_RestoreDelaySecTimer = string.Empty;
			_ActivationDelaySecTimer = string.Empty;
			_PredischargeOutputPattern = string.Empty;
			_OutputPattern = string.Empty;
			_TestFrequency = string.Empty;
			_TestMonths = string.Empty;
			_TestDayOfMonth = string.Empty;
			_TestDays = string.Empty;
			_TestTime = string.Empty;
			_ValidationTime = string.Empty;
			_EnabledLEDStatusTracking = string.Empty;
			_AllowMultipleActivations = string.Empty;
		}

		/// <summary>
		/// Writes run in tag order with no early exit: all twenty-eight calls execute and share one
		/// success flag, which the caller inspects after To returns.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			// Tag 0 holds the zone number; tags 3 and 4 are the only other non-string values.
			Writer.PutValue(ref success, 0, ZoneNumber);
			Writer.PutValue(ref success, 1, Style);
			Writer.PutValue(ref success, 2, AbortSwitchStyle);
			Writer.PutValue(ref success, 3, Flags);
			Writer.PutValue(ref success, 4, AlarmCount);
			Writer.PutValue(ref success, 5, DaySensitivity);
			Writer.PutValue(ref success, 6, NightSensitivity);
			Writer.PutValue(ref success, 7, HeatSensitivity);
			Writer.PutValue(ref success, 8, ComboHeatSensitivity);
			Writer.PutValue(ref success, 9, LowTempHeatSensitivity);
			Writer.PutValue(ref success, 10, PredischargeSecTimer);
			Writer.PutValue(ref success, 11, ManRelPredischargeSecTimer);
			Writer.PutValue(ref success, 12, SoakTime);
			Writer.PutValue(ref success, 13, AutoSilenceMinTimer);
			Writer.PutValue(ref success, 14, AutoUnsilenceMinTimer);
			Writer.PutValue(ref success, 15, SilenceInhibitMinTimer);
			Writer.PutValue(ref success, 16, RestoreDelaySecTimer);
			Writer.PutValue(ref success, 17, ActivationDelaySecTimer);
			Writer.PutValue(ref success, 18, PredischargeOutputPattern);
			Writer.PutValue(ref success, 19, OutputPattern);
			Writer.PutValue(ref success, 20, TestFrequency);
			Writer.PutValue(ref success, 21, TestMonths);
			Writer.PutValue(ref success, 22, TestDayOfMonth);
			Writer.PutValue(ref success, 23, TestDays);
			Writer.PutValue(ref success, 24, TestTime);
			Writer.PutValue(ref success, 25, ValidationTime);
			// Tag 27 is the last one; a new field would take tag 28, both here and in From.
			Writer.PutValue(ref success, 26, EnabledLEDStatusTracking);
			Writer.PutValue(ref success, 27, AllowMultipleActivations);
		}

		/// <summary>
		/// Reads target the backing fields by ref, bypassing the setters, with 0 or an empty string
		/// as the default for each.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			// Example: To on a zone with ZoneNumber 5 writes 5 under tag 0, and this read of tag 0
			// on a fresh object brings _ZoneNumber from its starting 0 back to 5.
			Reader.GetValue(ref success, 0, ref _ZoneNumber, false, 0);
			Reader.GetValue(ref success, 1, ref _Style, false, "");
			Reader.GetValue(ref success, 2, ref _AbortSwitchStyle, false, "");
			Reader.GetValue(ref success, 3, ref _Flags, false, 0);
			Reader.GetValue(ref success, 4, ref _AlarmCount, false, 0);
			Reader.GetValue(ref success, 5, ref _DaySensitivity, false, "");
			Reader.GetValue(ref success, 6, ref _NightSensitivity, false, "");
			Reader.GetValue(ref success, 7, ref _HeatSensitivity, false, "");
			Reader.GetValue(ref success, 8, ref _ComboHeatSensitivity, false, "");
			Reader.GetValue(ref success, 9, ref _LowTempHeatSensitivity, false, "");
			Reader.GetValue(ref success, 10, ref _PredischargeSecTimer, false, "");
			Reader.GetValue(ref success, 11, ref _ManRelPredischargeSecTimer, false, "");
			Reader.GetValue(ref success, 12, ref _SoakTime, false, "");
			Reader.GetValue(ref success, 13, ref _AutoSilenceMinTimer, false, "");
			Reader.GetValue(ref success, 14, ref _AutoUnsilenceMinTimer, false, "");
			Reader.GetValue(ref success, 15, ref _SilenceInhibitMinTimer, false, "");
			Reader.GetValue(ref success, 16, ref _RestoreDelaySecTimer, false, "");
			Reader.GetValue(ref success, 17, ref _ActivationDelaySecTimer, false, "");
			Reader.GetValue(ref success, 18, ref _PredischargeOutputPattern, false, "");
			Reader.GetValue(ref success, 19, ref _OutputPattern, false, "");
			Reader.GetValue(ref success, 20, ref _TestFrequency, false, "");
			Reader.GetValue(ref success, 21, ref _TestMonths, false, "");
			Reader.GetValue(ref success, 22, ref _TestDayOfMonth, false, "");
			Reader.GetValue(ref success, 23, ref _TestDays, false, "");
			Reader.GetValue(ref success, 24, ref _TestTime, false, "");
			Reader.GetValue(ref success, 25, ref _ValidationTime, false, "");
			Reader.GetValue(ref success, 26, ref _EnabledLEDStatusTracking, false, "");
			// Reads end at tag 27, the same last tag that To writes.
			Reader.GetValue(ref success, 27, ref _AllowMultipleActivations, false, "");
		}
	}
}
