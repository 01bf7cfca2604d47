/*
 * Provides lookup helpers over the records in a `PanelConfiguration`: device records by type and
 * address, points within a device, zones and smoke-control options. It also holds the validity
 * rule for points, plus string and XML search helpers. `GetPoint` builds on `GetPLink`, which
 * builds on `GetStructList`; each stops at the first match and returns null when nothing matches.
 */
using System.Xml;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;

namespace Fenrevel.Panels.Common;

public static class Extensions
{
	public static IEnumerable<IFlashDeviceRecord> GetStructList(this PanelConfiguration panel, PLinkDeviceType type)
	{
		return panel.OfType<IFlashDeviceRecord>().Where(y => y.DeviceHeader.DeviceType == type);
	}

	public static IEnumerable<IFlashDeviceWithPointsRecord> GetStructWithPointsList(this PanelConfiguration panel)
	{
		return panel.OfType<IFlashDeviceWithPointsRecord>();
	}

	public static IEnumerable<IFlashDeviceRecord> GetPLinkStructList(this PanelConfiguration panel)
	{
		return panel.OfType<IFlashDeviceRecord>();
	}

	public static IFlashDeviceRecord? GetStruct(this PanelConfiguration panel, PLinkDeviceType type)
	{
		IFlashDeviceRecord? retVal = null;

		IEnumerable<IFlashDeviceRecord> strList = panel.GetStructList(type);

		if (strList.Any())
		{
			retVal = strList.First();
		}

		return retVal;
	}

	public static IFlashRecord? GetPLink(this PanelConfiguration panel, PLinkDeviceType pLinkType, int pLinkAddress)
	{
		IFlashDeviceRecord? retVal = null;

		// A record stored with address 255 also matches a request for address 0.
		var flashDevice = panel.GetStructList(pLinkType)
			.Where(x =>
				x.DeviceHeader.Address == pLinkAddress ||
				((x.DeviceHeader.Address == 255) && (pLinkAddress == 0)));

		if (flashDevice.Any())
		{
			retVal = flashDevice.First();
		}

		return retVal;
	}

	public static PointData? GetPoint(this PanelConfiguration panel, PLinkDeviceType pLinkType, int pLinkAddress,
		int pointAddress, int pointSubaddress)
	{
		var subAddress = pointSubaddress;

		// The result is null when the device is absent or its record does not carry points.
		if (panel.GetPLink(pLinkType, pLinkAddress) is IFlashDeviceWithPointsRecord pLink)
		{
			var pointIndex = 0;
			int maxX = pLink.Points.Length;

			// A subaddress of -1 means search from index 0 for subaddress 0. Any other subaddress
			// skips the first `SlcLoop.MaximumPointsPerLoop` entries.
			if (subAddress == -1)
			{
				subAddress = 0;
			}
			else
			{
				pointIndex = SlcLoop.MaximumPointsPerLoop;
			}

			for (int x = pointIndex; x < maxX; x++)
			{
				if ((pLink.Points[x].Address == pointAddress) && (pLink.Points[x].SubAddress == subAddress))
				{
					return pLink.Points[x];
				}
			}
		}

		return null;
	}

	public static ZoneData? GetZone(this PanelConfiguration panel, int zoneNumber)
	{
		var zones = panel.GetStruct<Zone>();

		// Zone numbers are 1-based: zone 1 reads `ZoneData[0]`, while 0 or any number above the
		// array length returns null.
		if (zones != null && ((zoneNumber > 0) && (zoneNumber <= zones.ZoneData.Length)))
		{
			zoneNumber -= 1;

			return zones.ZoneData[zoneNumber];
		}

		return null;
	}

	public static SmokeControlZoneOptions? GetSmokeControlOptions(this PanelConfiguration panel, int zoneNumber)
	{
		SmokeControlZoneOptions? retVal = null;

		var sc = panel.GetStruct<SmokeControl>();

		if (sc != null)
		{
			// Null when the record holds no option whose ParentZone matches.
			var option = sc.SmokeControlZoneOptions.FirstOrDefault(s => s.ParentZone == zoneNumber);

			return option;
		}

		return retVal;
	}

	public static bool IsValidPoint(this PanelConfiguration panel, IFlashDeviceWithPointsRecord pLink, PointData point)
	{
		// On `Gen2SlcLoop` a point is valid when both its type and its function are nonzero.
		// Otherwise it is valid only for the two listed pad types, whatever their function.
		if (pLink.DeviceHeader.DeviceType == PLinkDeviceType.Gen2SlcLoop)
		{
			if ((point.PointType != 0) && (point.Function != 0))
			{
				return true;
			}

			switch (point.PointType)
			{
				case PadDevicePointType.Pad100Sb:
					return true;

				case PadDevicePointType.Pad100Rm:
					return true;

				default:
					return false;
			}
		}

		// Every other device type judges validity by `Function` alone.
		return point.Function != 0;
	}

	public static int IndexNotOf(this string source, string chars)
	{
		return source.IndexNotOf(chars, 0);
	}

	public static int IndexNotOf(this string source, string chars, int pos)
	{
		if (source is null)
		{
			throw new ArgumentNullException(nameof(source));
		}

		if (chars is null)
		{
			throw new ArgumentNullException(nameof(chars));
		}

		if (source.Length == 0)
		{
			return -1;
		}

		// An empty set of characters returns 0 whatever `pos` is. A `pos` at or beyond the end
		// returns -1, and a negative `pos` throws on indexing.
		if (chars.Length == 0)
		{
			return 0;
		}

		// The search finds the first character not in `chars`; for example, "  ab" with " " gives
		// 2.
		for (var curCharPos = pos; curCharPos < source.Length; curCharPos++)
		{
			var findPos = chars.IndexOf(source[curCharPos]);

			if (findPos == -1)
			{
				return curCharPos;
			}
		}

		return -1;
	}


	public static XmlElement? FindNode(this XmlElement parent, string nodeName)
	{
		// Depth-first, pre-order search: each child is compared before its subtree, and the first
		// match in document order wins. The parent itself is never compared, and non-element nodes
		// are skipped.
		foreach (var node in parent)
		{
			if (node is XmlElement elem)
			{
				if (elem.Name == nodeName)
				{
					return elem;
				}

				var retVal = FindNode(elem, nodeName);

				if (retVal != null)
				{
					return retVal;
				}
			}
		}

		return null;
	}

	public static string InnerText(this XmlElement parent, string nodeName)
	{
		var elem = FindNode(parent, nodeName);

		if (elem != null)
		{
			return elem.InnerText;
		}

		// A missing node and an empty node both return the empty string.
		return string.Empty;
	}

	public static int InnerInt(this XmlElement node)
	{
		// A failed parse leaves `retVal` at 0, so "abc" and "0" both return 0.
		int.TryParse(node.InnerText, out var retVal);

		return retVal;
	}
}
