/*
 * Models the cross-zone table: a FlashHeader followed by MaximumCrossZoneDefinitions definitions,
 * each holding a flags byte, a fixed set of input zones and one output zone. The outer record's
 * Serialize and Deserialize handle the header and pass the array to Structure, which calls each
 * CrossZoneDefinition in turn. Field order is identical in both directions. Init on each class
 * allocates its array at the fixed size.
 */
using Newtonsoft.Json;

using Fenrevel.Core.Extensions;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class CrossZone : IFlashRecord
	{
		public static readonly int MaximumCrossZoneDefinitions = 100;
		private FlashHeader _header;
		private CrossZoneDefinition[] _crossZones;

		public FlashHeader Header
		{
			get => _header;
			set => _header = value;
		}

		public CrossZoneDefinition[] CrossZones
		{
			get => _crossZones;
			set => _crossZones = value;
		}

		public void Serialize(Stream stream)
		{
			_header.Serialize(stream);
			Structure.SerializeArray(stream, _crossZones, MaximumCrossZoneDefinitions);
		}

		public void Deserialize(Stream stream)
		{
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_crossZones = Structure.DeserializeArray<CrossZoneDefinition>(stream, MaximumCrossZoneDefinitions);
		}

		public void Init()
		{
			this.InitFields();
			CrossZones = Structure.NewArray<CrossZoneDefinition>(MaximumCrossZoneDefinitions);
		}
	}

	public sealed class CrossZoneDefinition : IFlashSerializable
	{
		/// <summary>
		/// Fixed slot count, so a definition that uses fewer inputs still carries eight ushort
		/// slots in the stream.
		/// </summary>
		public static readonly int NumberOfCrossZoneInputs = 8;
		private CrossZoneDefinitionFlags _flags; // byte
		private ushort[] _inputZones;
		private ushort _outputZone;

		public CrossZoneDefinitionFlags Flags
		{
			get => _flags;
			set => _flags = value;
		}

		public ushort[] InputZones
		{
			get => _inputZones;
			set => _inputZones = value;
		}

		public ushort OutputZone
		{
			get => _outputZone;
			set => _outputZone = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeInt(stream, _flags, typeof(byte));
			Structure.SerializeIntArray(stream, _inputZones, NumberOfCrossZoneInputs, typeof(ushort));
			Structure.SerializeInt(stream, _outputZone, typeof(ushort));
		}

		public void Deserialize(Stream stream)
		{
			_flags = Structure.DeserializeInt<CrossZoneDefinitionFlags>(stream, typeof(byte));
			_inputZones = Structure.DeserializeIntArray<ushort>(stream, NumberOfCrossZoneInputs, typeof(ushort));
			_outputZone = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
		}

		public void Init()
		{
			this.InitFields();
			// Sized to NumberOfCrossZoneInputs so the array matches the count that Serialize
			// writes.
			InputZones = new ushort[NumberOfCrossZoneInputs];
		}
	}
}
