/*
 * Stores a client's name, flag bits and a reserved block as one flash-serializable structure: a
 * text field of StandardTextLength, a ushort of flags, then ReservedSize ushorts. Deserialize
 * reads back in exactly the order Serialize writes, so a new field must be added at the same
 * position in both methods.
 */
using Newtonsoft.Json;

using Fenrevel.Core.Extensions;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class ClientData : IFlashSerializable
	{
		public static readonly int StandardTextLength = 21;
		/// <summary>
		/// Counted in ushort elements, not bytes, despite the ReservedBytes property name.
		/// </summary>
		public static readonly int ReservedSize = 8; // number of ushorts

		private string _name;
		private ClientDataClientFlags _clientFlags;
		private ushort[] _reservedBytes;

		public string Name
		{
			get => _name;
			set => _name = value;
		}

		public ClientDataClientFlags ClientFlags
		{
			get => _clientFlags;
			set => _clientFlags = value;
		}

		public ushort[] ReservedBytes
		{
			get => _reservedBytes;
			set => _reservedBytes = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeString(stream, _name, StandardTextLength);
			Structure.SerializeInt(stream, _clientFlags, typeof(ushort));
			Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof(ushort));
		}

		public void Deserialize(Stream stream)
		{
			_name = Structure.DeserializeString(stream, StandardTextLength);
			_clientFlags = Structure.DeserializeInt<ClientDataClientFlags>(stream, typeof(ushort));
			_reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof(ushort));
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
