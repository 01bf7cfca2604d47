/*
 * Holds a byte table of building assignments and moves it to and from a flash stream. Both
 * directions use PanelDefinition.BuildingMapSize as the element count, and Init sizes the array to
 * that same count.
 */
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class BuildingMap : IFlashSerializable
	{
		private byte[] _buildingAssignments;

		public byte[] BuildingAssignments
		{
			get => _buildingAssignments;
			set => _buildingAssignments = value;
		}

		public void Serialize(Stream stream)
		{
			Structure.SerializeIntArray(stream, _buildingAssignments, PanelDefinition.BuildingMapSize, typeof(byte));
		}

		public void Deserialize(Stream stream)
		{
			_buildingAssignments = Structure.DeserializeIntArray<byte>(stream, PanelDefinition.BuildingMapSize, typeof(byte));
		}

		public void Init()
		{
			this.InitFields();
			BuildingAssignments = new byte[PanelDefinition.BuildingMapSize];
		}
	}
}
