using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents SPG Parallel structure in flash.
	/// </summary>
	public sealed class SpgParallel : IFlashSerializable {
		/// <summary>
		/// SPG Parallel Port Supervision Flags. 4 bytes allocated by this field.
		/// </summary>
		private SpgParallelSupervisionFlags _supervisionFlags;

		/// <summary>
		/// Offline time in minutes. 2 bytes allocated by this field.
		/// If 0xFF or 0xFFFF, this field is disabled(ignored).
		/// </summary>
		private ushort _offlineTime;

		/// <summary>
		/// Parallel port port function. 4 bytes allocated by this field.
		/// </summary>
		private SpgParallelFunction _function;

		public SpgParallelSupervisionFlags SupervisionFlags {
			get => _supervisionFlags;
			set => _supervisionFlags = value;
		}

		public ushort OfflineTime {
			get => _offlineTime;
			set => _offlineTime = value;
		}

		public SpgParallelFunction Function {
			get => _function;
			set => _function = value;
		}

		#region IFlashSerializable Members

		/// <summary>
		/// The layout is 4-byte flags, 2-byte offline time and 4-byte function, 10 bytes in all.
		/// The RS232 block that follows in Spg1000 begins right after it.
		/// </summary>
		public void Serialize(Stream stream) {
			Structure.SerializeInt(stream, _supervisionFlags, typeof(uint));
			Structure.SerializeInt(stream, _offlineTime, typeof(ushort));
			Structure.SerializeInt(stream, _function, typeof(uint));
		}

		/// <summary>
		/// The widths here must match Serialize exactly; one mismatch shifts every later field in
		/// Spg1000.
		/// </summary>
		public void Deserialize(Stream stream) {
			_supervisionFlags = Structure.DeserializeInt<SpgParallelSupervisionFlags>(stream, typeof(uint));
			_offlineTime = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_function = Structure.DeserializeInt<SpgParallelFunction>(stream, typeof(uint));
		}

		public void Init() {
			Structure.InitFields(this);
		}

		#endregion
	}
}
