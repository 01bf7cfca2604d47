/*
 * Describes metadata as a JSON object whose camelCase keys are mapped onto nullable properties by
 * Newtonsoft.Json, so a key missing from the input leaves its property null. Unlike the flash
 * records, it has no Serialize or Deserialize of its own and relies on the JsonProperty attributes
 * for naming.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class EncryptedSegmentMetaDataJson
	{
		[Newtonsoft.Json.JsonProperty("model")]
		public string? Model { get; set; }

		[Newtonsoft.Json.JsonProperty("version")]
		public string? Version { get; set; }

		[Newtonsoft.Json.JsonProperty("serialNumber")]
		public string? SerialNumber { get; set; }

		[Newtonsoft.Json.JsonProperty("name")]
		public string? Name { get; set; }

		[Newtonsoft.Json.JsonProperty("networkId")]
		public int? NetworkId { get; set; }

		[Newtonsoft.Json.JsonProperty("networkPanelId")]
		public int? NetworkPanelId { get; set; }

		[Newtonsoft.Json.JsonProperty("networkMap")]
		public string? NetworkMap { get; set; }

		[Newtonsoft.Json.JsonProperty("databaseTimeStamp")]
		public uint? DatabaseTimeStamp { get; set; }

		[Newtonsoft.Json.JsonProperty("databaseVersion")]
		public uint? DatabaseVersion { get; set; }
	}
}
