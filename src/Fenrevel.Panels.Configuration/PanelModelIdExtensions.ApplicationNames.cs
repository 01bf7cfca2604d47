/*
 * Translates between panel model ids and short firmware application names using a single ordinal,
 * case-sensitive table. The reverse lookup inverts that same table, and a full application name is
 * first cut at its first " V" to get the short name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Panels.Configuration;

internal static class FirmwareApplicationPanelModelIds {
	private static readonly Dictionary<string, PanelModelId> _map = new(StringComparer.Ordinal) {
		{ "IP60", PanelModelId.JfsIP60 },
		{ "IP127", PanelModelId.JfsIP127 },
		{ "IP4000", PanelModelId.JfsIP4000 },
		{ "PFC6075", PanelModelId.Pfc6075 },
		{ "PFC6075R", PanelModelId.Pfc6075R },
		{ "PFC6030", PanelModelId.Pfc6030 },
		{ "PFC6006", PanelModelId.Pfc6006 },
		{ "PFC6127", PanelModelId.Pfc6127 },
		{ "PFC6127R", PanelModelId.Pfc6127R },
		{ "P100", PanelModelId.P100 },
		{ "P200", PanelModelId.P200 },
		{ "P300", PanelModelId.P300 },
		{ "P400", PanelModelId.P400 },
		{ "P400R", PanelModelId.P400R },
		{ "PFC6200", PanelModelId.Pfc6200 },
		{ "PFC6500", PanelModelId.Pfc6500 },
		{ "PFC6500R", PanelModelId.Pfc6500R },
		{ "PFC6800", PanelModelId.Pfc6800 },
		{ "PFC4064", PanelModelId.Pfc4064 },
		{ "AFC50", PanelModelId.Afc50 },
		{ "AFC100", PanelModelId.Afc100 },
		{ "AFC1000", PanelModelId.Afc1000 },
		{ "IPA60", PanelModelId.Ipa60 },
		{ "IPA100", PanelModelId.Ipa100 },
		{ "IPA4000", PanelModelId.Ipa4000 },
		{ "ARC100", PanelModelId.Arc100 },
		{ "AP100", PanelModelId.Ap100 },
		{ "AP4001", PanelModelId.Ap4001 },
		{ "GTSA7", PanelModelId.Gtsa7 },
	};

	private static readonly string[] _separator = { " V" };

	public static string? GetFirmwareApplicationName(PanelModelId modelId) {
		// Inverts _map on every call; ToDictionary throws if two names share one id, so each id
		// may appear only once in the table. An id with no name returns null.
		return _map.ToDictionary(m => m.Value, m => m.Key).GetValueOrDefault(modelId);
	}

	public static PanelModelId GetFromApplicationName(string applicationName) {
		// For "PFC6075 V2.1" the split gives "PFC6075" and so Pfc6075. A name without " V" is
		// looked up whole, and an unknown name yields default(PanelModelId).
		return _map.GetValueOrDefault(GetFirmwareApplicationNameFromApplicationName(applicationName));
	}

	internal static PanelModelId GetFromFirmwareApplicationName(string firmwareApplicationName) {
		return _map.GetValueOrDefault(firmwareApplicationName);
	}

	private static string? GetFirmwareApplicationNameFromApplicationName(string applicationName) {
		// RemoveEmptyEntries means a leading " V" is skipped rather than producing an empty first
		// piece, so " Vabc" yields "abc".
		return applicationName.Split(_separator, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
	}
}
