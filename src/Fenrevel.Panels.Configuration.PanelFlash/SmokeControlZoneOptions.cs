using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// One zone entry within SmokeControl: the parent zone, a nested schedule, the timer, the
	/// flags, then ten reserved ushort words.
	/// </summary>
	public sealed class SmokeControlZoneOptions : IFlashSerializable {
		/// <summary>
		/// Reserved size of SmokeControlZoneOptions.
		/// </summary>
		public static readonly int ReservedSize = 10;

		/// <summary>
		/// [0...MaximumZones]
		/// </summary>
		private ushort _parentZone;

		private SmokeControlSchedule _smokeControlSchedule;

		/// <summary>
		/// Duration in minutes, [0...65535]. If 0xFF or 0xFFFF, this field is
		/// disabled(ignored).
		/// </summary>
		private ushort _timerDuration;

		/// <summary>
		/// Smoke Control Zone Options Flags. 2 bytes allocated by this field.
		/// Reserved.
		/// </summary>
		private SmokeControlZoneOptionsFlags _flags;

		/// <summary>
		/// Reserved.
		/// </summary>
		private ushort[] _reservedBytes;

		/// <summary>
		/// [0...MaximumZones]
		/// </summary>
		public ushort ParentZone {
			get => _parentZone;
			set => _parentZone = value;
		}

		public SmokeControlSchedule SmokeControlSchedule {
			get => _smokeControlSchedule;
			set => _smokeControlSchedule = value;
		}

		/// <summary>
		/// Duration in minutes, [0...65535]. If 0xFF or 0xFFFF, this field is
		/// disabled(ignored).
		/// </summary>
		public ushort TimerDuration {
			get => _timerDuration;
			set => _timerDuration = value;
		}

		public SmokeControlZoneOptionsFlags Flags {
			get => _flags;
			set => _flags = value;
		}

		public ushort[] ReservedBytes {
			get => _reservedBytes;
			set => _reservedBytes = value;
		}

		#region IFlashSerializable Members

		/// <summary>
		/// The schedule is written inline between the parent zone and the timer, so its size sets
		/// where the timer begins.
		/// </summary>
		public void Serialize(Stream stream) {
			Structure.SerializeInt(stream, _parentZone, typeof(ushort));
			_smokeControlSchedule.Serialize(stream);
			Structure.SerializeInt(stream, _timerDuration, typeof(ushort));
			Structure.SerializeInt(stream, _flags, typeof(ushort));
			// Always writes 10 ushort words (20 bytes) in this reserved area.
			Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
		}

		public void Deserialize(Stream stream) {
			_parentZone = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			// The schedule is constructed before it reads its part of the stream; the nested order
			// must stay the same.
			_smokeControlSchedule = new SmokeControlSchedule();
			_smokeControlSchedule.Deserialize(stream);
			_timerDuration = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_flags = Structure.DeserializeInt<SmokeControlZoneOptionsFlags>(stream, typeof(ushort));
			_reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
		}

		public void Init() {
			// This Init sets only what InitFields covers.
			Structure.InitFields(this);
		}

		#endregion
	}
}
