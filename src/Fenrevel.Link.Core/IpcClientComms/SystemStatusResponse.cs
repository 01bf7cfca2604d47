/*
 * Splits a status reply into per-device responses. The first response is always built from the
 * link element's attributes and is empty when there is no link element. It is followed by one
 * response per panel element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Fenrevel.Link.Core.IpcClientComms
{
	public static class SystemStatusResponse
	{
		public static IEnumerable<DeviceStatusResponse> Parse(XDocument responseXml)
		{
			var devices = new List<DeviceStatusResponse> { new DeviceStatusResponse(GetLinkResponse(responseXml)) };
			devices.AddRange(GetPanelResponses(responseXml).Select(r => new DeviceStatusResponse(r)));
			return devices;
		}

		private static IEnumerable<DeviceStatus> GetLinkResponse(XDocument responseXml)
		{
			var link = responseXml.Descendants("link").FirstOrDefault();
			if (link == null)
				return Enumerable.Empty<DeviceStatus>();

			// Keeps alternateHostname and any attribute whose name ends in Trouble, ignoring case.
			// Every kept status gets key "1", and the third argument is false only for
			// alternateHostname. For example, powerTrouble, alternateHostname and version give two
			// statuses, and version is dropped.
			return link.Attributes()
					   .Where(a => a.Name == "alternateHostname" || a.Name.LocalName.EndsWith("Trouble", true, CultureInfo.InvariantCulture))
					   .Select(a => new DeviceStatus(1.ToStringInvariant(), a.Name.LocalName, a.Name != "alternateHostname", a.Value));
		}

		private static IEnumerable<DeviceStatus> GetPanelResponses(XDocument responseXml)
		{
			// A missing address, key or message attribute becomes null.
			return responseXml.Descendants("panel").Select(panel => new DeviceStatus(panel.Attribute("address")?.Value,
																					 panel.Attribute("key")?.Value, true,
																					 panel.Attribute("message")?.Value));
		}
	}
}
