/*
 * Holds one sensor's descriptive record (identity, network address, placement, switch connection,
 * version and readings) and moves it to and from the protocol buffer. Every member except Test is
 * a string, so readings such as Temperature and Range travel as text, with no parsing or range
 * checks here. To writes the seventeen fields under tags 0 to 16 in declaration order, and From
 * reads the same tags back into the backing fields, so each field's tag must stay the same in both
 * methods. All fields start empty or zero, so a value that is never set still serializes.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

#pragma warning disable 0219
#pragma warning disable 0162

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	public class InformationGuardianSensorStruct : Message
	{
		/// <summary>
		/// Identifies sensor messages; the point, CO, zone and settings classes here each carry a
		/// different value.
		/// </summary>
		public const ushort MessageEnum = 23;
		public const uint ProtocolVersion = 20;
		private string _SensorId;
		public string SensorId
		{
			get { return _SensorId; }
			set { _SensorId = value; }
		}

		/// <summary>
		/// Kept as text; no address format is checked in this class.
		/// </summary>
		private string _Ip;
		public string Ip
		{
			get { return _Ip; }
			set { _Ip = value; }
		}

		private string _Facility;
		public string Facility
		{
			get { return _Facility; }
			set { _Facility = value; }
		}

		private string _Floor;
		public string Floor
		{
			get { return _Floor; }
			set { _Floor = value; }
		}

		private string _Location;
		public string Location
		{
			get { return _Location; }
			set { _Location = value; }
		}

		private string _Description;
		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		private string _SiteId;
		public string SiteId
		{
			get { return _SiteId; }
			set { _SiteId = value; }
		}

		private string _DataCloset;
		public string DataCloset
		{
			get { return _DataCloset; }
			set { _DataCloset = value; }
		}

		private string _SwitchName;
		public string SwitchName
		{
			get { return _SwitchName; }
			set { _SwitchName = value; }
		}

		private string _SwitchPort;
		public string SwitchPort
		{
			get { return _SwitchPort; }
			set { _SwitchPort = value; }
		}

		private string _SensorVersion;
		public string SensorVersion
		{
			get { return _SensorVersion; }
			set { _SensorVersion = value; }
		}

		private string _SystemType;
		public string SystemType
		{
			get { return _SystemType; }
			set { _SystemType = value; }
		}

		private string _Temperature;
		public string Temperature
		{
			get { return _Temperature; }
			set { _Temperature = value; }
		}

		private string _Direction;
		public string Direction
		{
			get { return _Direction; }
			set { _Direction = value; }
		}

		private string _Range;
		public string Range
		{
			get { return _Range; }
			set { _Range = value; }
		}

		private string _ConfidenceLevel;
		public string ConfidenceLevel
		{
			get { return _ConfidenceLevel; }
			set { _ConfidenceLevel = value; }
		}

		/// <summary>
		/// The one non-string field, written and read as a byte under tag 16 with a default of 0.
		/// </summary>
		private byte _Test;
		public byte Test
		{
			get { return _Test; }
			set { _Test = value; }
		}

		/// <summary>
		/// Because every string starts empty rather than null, To only passes a null string to the
		/// writer if a caller assigns null through a setter.
		/// </summary>
		public InformationGuardianSensorStruct(ProtocolBuffer buffer) : base(buffer)
		{
			_SensorId = string.Empty;
			_Ip = string.Empty;
			_Facility = string.Empty;
			_Floor = string.Empty;
			_Location = string.Empty;
			_Description = string.Empty;
			_SiteId = string.Empty;
			_DataCloset = string.Empty;
			_SwitchName = string.Empty;
			_SwitchPort = string.Empty;
			_SensorVersion = string.Empty;
			_SystemType = string.Empty;
			_Temperature = string.Empty;
			_Direction = string.Empty;
			_Range = string.Empty;
			_ConfidenceLevel = string.Empty;
			_Test = 0;
		}

		/// <summary>
		/// Calls run one after another without testing success in between, so all seventeen
		/// PutValue calls execute even after an earlier one reports failure. The flag's final value
		/// is what the caller should check.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Writer.PutValue(ref success, 0, SensorId);
			Writer.PutValue(ref success, 1, Ip);
			Writer.PutValue(ref success, 2, Facility);
			Writer.PutValue(ref success, 3, Floor);
			Writer.PutValue(ref success, 4, Location);
			Writer.PutValue(ref success, 5, Description);
			Writer.PutValue(ref success, 6, SiteId);
			Writer.PutValue(ref success, 7, DataCloset);
			Writer.PutValue(ref success, 8, SwitchName);
			Writer.PutValue(ref success, 9, SwitchPort);
			Writer.PutValue(ref success, 10, SensorVersion);
			Writer.PutValue(ref success, 11, SystemType);
			Writer.PutValue(ref success, 12, Temperature);
			Writer.PutValue(ref success, 13, Direction);
			Writer.PutValue(ref success, 14, Range);
			Writer.PutValue(ref success, 15, ConfidenceLevel);
			Writer.PutValue(ref success, 16, Test);
		}

		/// <summary>
		/// Reads go into the private backing fields by ref, bypassing the property setters. Each
		/// string read passes an empty default and Test passes 0, matching the constructor's
		/// values.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Reader.GetValue(ref success, 0, ref _SensorId, false, "");
			Reader.GetValue(ref success, 1, ref _Ip, false, "");
			Reader.GetValue(ref success, 2, ref _Facility, false, "");
			Reader.GetValue(ref success, 3, ref _Floor, false, "");
			Reader.GetValue(ref success, 4, ref _Location, false, "");
			Reader.GetValue(ref success, 5, ref _Description, false, "");
			Reader.GetValue(ref success, 6, ref _SiteId, false, "");
			Reader.GetValue(ref success, 7, ref _DataCloset, false, "");
			Reader.GetValue(ref success, 8, ref _SwitchName, false, "");
			Reader.GetValue(ref success, 9, ref _SwitchPort, false, "");
			Reader.GetValue(ref success, 10, ref _SensorVersion, false, "");
			Reader.GetValue(ref success, 11, ref _SystemType, false, "");
			Reader.GetValue(ref success, 12, ref _Temperature, false, "");
			Reader.GetValue(ref success, 13, ref _Direction, false, "");
			Reader.GetValue(ref success, 14, ref _Range, false, "");
			Reader.GetValue(ref success, 15, ref _ConfidenceLevel, false, "");
			// Tag 16 must match the tag used for Test in To, or the value will not round-trip.
			Reader.GetValue(ref success, 16, ref _Test, false, 0);
		}
	}
}
