using System.Security;

namespace Fenrevel.Link.Core;

/// <summary>
/// Description update response.
/// </summary>
public class DescriptionUpdateResponse
{
	/// <summary>
	/// Ctor.
	/// </summary>
	/// <param name="address">Transmitter address.</param>
	/// <param name="description">Description from client.</param>
	public DescriptionUpdateResponse(string address, string description)
	{
		Address = address;
		Description = description;
	}
	
	/// <summary>
	/// The transmitter address.
	/// </summary>
	public string Address { get; }

	/// <summary>
	/// Description from client.
	/// </summary>
	public string Description { get; }

	/// <summary>
	/// Both values are escaped so quotes, ampersands and angle brackets in a description keep the
	/// attribute well formed.
	/// </summary>
	internal string ToXml() => $"<response method=\"DescriptionUpdate\" address=\"{SecurityElement.Escape(Address)}\" description=\"{SecurityElement.Escape(Description)}\" />";
}
