/*
 * Describes one addressed point: a byte address, sub-address and flags, a list of zone numbers,
 * text details, and three nested records for photo, heat and CO data. To writes the scalar fields
 * under tags 0 to 8, then writes tag 9, 10 or 11 before each nested record and lets that record
 * write its own fields. From mirrors this order, calling GetTag before each nested From. The
 * constructor builds the nested records over the same buffer as this object and exposes them only
 * through getters, so callers fill them in place.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

#pragma warning disable 0219
#pragma warning disable 0162

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	public class InformationPointStruct : Message
	{
		public const ushort MessageEnum = 18;
		public const uint ProtocolVersion = 20;
		private byte _Address;
		public byte Address
		{
			get { return _Address; }
			set { _Address = value; }
		}

		private byte _SubAddress;
		public byte SubAddress
		{
			get { return _SubAddress; }
			set { _SubAddress = value; }
		}

		private byte _Flags;
		public byte Flags
		{
			get { return _Flags; }
			set { _Flags = value; }
		}

		/// <summary>
		/// _Zones holds the storage and _ZonesLen the count used for access and for writing; both
		/// are passed together to the writer and the reader.
		/// </summary>
		private uint[] _Zones;
		private int _ZonesLen = 0;
		/// <summary>
		/// Returns 0 instead of throwing for an index at or past the length, including before
		/// ZonesCreate, when the array is null and the length is 0. Only the upper bound is
		/// checked, so indexes must be non-negative.
		/// </summary>
		public uint Zones(int index)
		{
			if (index < _ZonesLen)
				return _Zones[index];
			return 0;
		}
		/// <summary>
		/// Writes beyond the current length are dropped without notice; call ZonesCreate first to
		/// size the list.
		/// </summary>
		public void Zones(int index, uint value)
		{
			if (index < _ZonesLen)
				_Zones[index] = value;
		}
		/// <summary>
		/// Allocates a fresh zero-filled array and discards any earlier zones. Example: after
		/// ZonesCreate(3), Zones(2, 7) stores 7, while Zones(3, 7) is ignored.
		/// </summary>
		public void ZonesCreate(int size)
		{
			_Zones = new uint[size];
			_ZonesLen = size;
		}
		public int ZonesLength()
		{
			return _ZonesLen;
		}

		private string _RunTime;
		public string RunTime
		{
			get { return _RunTime; }
			set { _RunTime = value; }
		}

		private string _Protocol;
		public string Protocol
		{
			get { return _Protocol; }
			set { _Protocol = value; }
		}

		private string _TypeString;
		public string TypeString
		{
			get { return _TypeString; }
			set { _TypeString = value; }
		}

		private string _DeviceDate;
		public string DeviceDate
		{
			get { return _DeviceDate; }
			set { _DeviceDate = value; }
		}

		private string _SmartBaseDate;
		public string SmartBaseDate
		{
			get { return _SmartBaseDate; }
			set { _SmartBaseDate = value; }
		}

		private InformationPointPhotoStruct _Photo;

		public InformationPointPhotoStruct Photo => _Photo;
		
		private InformationPointHeatStruct _Heat;

		public InformationPointHeatStruct Heat => _Heat;
		
		private InformationPointCOStruct _CO;

		public InformationPointCOStruct CO => _CO;
		
		public InformationPointStruct(ProtocolBuffer buffer) : base(buffer)
		{
			_Address = 0;
			_SubAddress = 0;
			_Flags = 0;
			_Zones = null;
			_ZonesLen = 0;
			_RunTime = string.Empty;
			_Protocol = string.Empty;
			_TypeString = string.Empty;
			_DeviceDate = string.Empty;
			_SmartBaseDate = string.Empty;
			_Photo = new InformationPointPhotoStruct(buffer);
			_Heat = new InformationPointHeatStruct(buffer);
			_CO = new InformationPointCOStruct(buffer);
		}

		public override void To(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Writer.PutValue(ref success, 0, Address);
			Writer.PutValue(ref success, 1, SubAddress);
			Writer.PutValue(ref success, 2, Flags);
			Writer.PutValue(ref success, 3, _Zones, _ZonesLen);
			Writer.PutValue(ref success, 4, RunTime);
			Writer.PutValue(ref success, 5, Protocol);
			Writer.PutValue(ref success, 6, TypeString);
			Writer.PutValue(ref success, 7, DeviceDate);
			Writer.PutValue(ref success, 8, SmartBaseDate);
			// Each nested record's fields follow a tag of their own. The ?. would skip a null
			// record, but only the constructor assigns these fields and it sets all three.
			Writer.PutTag(ref success, 9, true, -1);
			Photo?.To(ref success);
			Writer.PutTag(ref success, 10, true, -1);
			Heat?.To(ref success);
			Writer.PutTag(ref success, 11, true, -1);
			CO?.To(ref success);
		}

		public override void From(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			Reader.GetValue(ref success, 0, ref _Address, false, 0);
			Reader.GetValue(ref success, 1, ref _SubAddress, false, 0);
			Reader.GetValue(ref success, 2, ref _Flags, false, 0);
			Reader.GetValue(ref success, 3, ref _Zones, ref _ZonesLen, 65536, false, 0);
			Reader.GetValue(ref success, 4, ref _RunTime, false, "");
			Reader.GetValue(ref success, 5, ref _Protocol, false, "");
			Reader.GetValue(ref success, 6, ref _TypeString, false, "");
			Reader.GetValue(ref success, 7, ref _DeviceDate, false, "");
			Reader.GetValue(ref success, 8, ref _SmartBaseDate, false, "");
			Reader.GetTag(ref success, 9, true, false);
			_Photo.From(ref success);
			Reader.GetTag(ref success, 10, true, false);
			_Heat.From(ref success);
			Reader.GetTag(ref success, 11, true, false);
			_CO.From(ref success);
		}
	}
}
