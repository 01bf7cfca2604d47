/*
 * Holds the Smoke Control record: a flash header, a two-byte flag word, ReservedSize (8) reserved
 * ushort words and exactly one zone options entry. Serialize writes them in that order and
 * Deserialize reads them back the same way. Init creates the one-element zone options array after
 * InitFields.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents Smoke Control flash record.
	/// </summary>
	public sealed class SmokeControl : IFlashRecord {
		/// <summary>
		/// Reserved size of SmokeControl.
		/// </summary>
		public static readonly int ReservedSize = 8;

		private FlashHeader _header;

		/// <summary>
		/// Smoke Control Flags. 2 bytes allocated by this field.
		/// Reserved.
		/// </summary>
		private SmokeControlFlags _smokeControlFlags;

		/// <summary>
		/// Reserved.
		/// </summary>
		private ushort[] _reserved;

		/// <summary>
		/// Smoke control zone array.
		/// </summary>
		private SmokeControlZoneOptions[] _smokeControlZoneOptions;

		#region IFlashRecord Members

		public FlashHeader Header {
			get => _header;
			set => _header = value;
		}

		public SmokeControlFlags SmokeControlFlags {
			get => _smokeControlFlags;
			set => _smokeControlFlags = value;
		}

		public ushort[] Reserved {
			get => _reserved;
			set => _reserved = value;
		}

		public SmokeControlZoneOptions[] SmokeControlZoneOptions {
			get => _smokeControlZoneOptions;
			set => _smokeControlZoneOptions = value;
		}

		public void Serialize(Stream stream) {
			_header.Serialize(stream);
			Structure.SerializeInt(stream, _smokeControlFlags, typeof(ushort));
			// The number of words written comes from ReservedSize, eight here, not from the length
			// of the array.
			Structure.SerializeIntArray(stream, _reserved, ReservedSize, typeof(ushort));
			// The zone options array is written with a count of one, matching the single entry
			// that Deserialize reads and Init creates.
			Structure.SerializeArray(stream, _smokeControlZoneOptions, 1);
		}

		public void Deserialize(Stream stream) {
			// A new header is created before reading, so the result does not depend on any header
			// set earlier.
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_smokeControlFlags = Structure.DeserializeInt<SmokeControlFlags>(stream, typeof(ushort));
			_reserved = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
			_smokeControlZoneOptions = Structure.DeserializeArray<SmokeControlZoneOptions>(stream, 1);
		}

		public void Init() {
			Structure.InitFields(this);
			SmokeControlZoneOptions = Structure.NewArray<SmokeControlZoneOptions>(1);
		}

		#endregion
	}
}
