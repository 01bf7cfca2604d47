/*
 * Holds the software and version record: a flash header followed by the application name in a
 * field of length ApplicationNameLength (20). Serialize writes them in that order and Deserialize
 * reads them back the same way.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash {
	/// <summary>
	/// Represents SoftwareAndVersion flash record.
	/// </summary>
	public sealed class SoftwareAndVersion : IFlashRecord {
		public static readonly int ApplicationNameLength = 20;

		private FlashHeader _header;

		/// <summary>
		/// Application name string. Cannot contain spaces.
		/// </summary>
		private string _applicationName;

		#region IFlashRecord Members

		public FlashHeader Header {
			get => _header;
			set => _header = value;
		}

		public string ApplicationName {
			get => _applicationName;
			set => _applicationName = value;
		}

		public void Serialize(Stream stream) {
			_header.Serialize(stream);
			// Serialize and Deserialize both pass ApplicationNameLength, so changing it changes
			// the field length on both sides at once.
			Structure.SerializeString(stream, _applicationName, ApplicationNameLength);
		}

		public void Deserialize(Stream stream) {
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_applicationName = Structure.DeserializeString(stream, ApplicationNameLength);
		}

		public void Init() {
			Structure.InitFields(this);
		}

		#endregion
	}
}
