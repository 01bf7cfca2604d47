/*
 * Holds the fixed catalogue of PanelModel objects keyed by PanelModelId and offers lookup by id or
 * by application name. A name is first resolved to an id through FirmwareApplicationPanelModelIds.
 */
using System.Collections.Generic;
using System.Linq;

// ReSharper disable CommentTypo

namespace Fenrevel.Panels.Configuration;

public static class PanelModels {
	/// <summary>
	/// Builds a new list from the dictionary values on each read, so changing the returned list
	/// does not change the catalogue.
	/// </summary>
	public static IReadOnlyCollection<PanelModel> All => _models.Values.ToList();

	/// <summary>
	/// Its keys match those in FirmwareApplicationPanelModelIds. An id added here without a name
	/// there can still be found by id, but never by application name.
	/// </summary>
	private static readonly Dictionary<PanelModelId, PanelModel> _models = new() {
		{ PanelModelId.JfsIP60, new PanelModel("IP60", "JFS-IP60") },
		{ PanelModelId.JfsIP127, new PanelModel("IP127", "JFS-IP127") },
		{ PanelModelId.JfsIP4000, new PanelModel("IP4000", "JFS-IP4000") },
		{ PanelModelId.Pfc6075, new PanelModel("PFC6075") },
		{ PanelModelId.Pfc6075R, new PanelModel("PFC6075R") },
		{ PanelModelId.Pfc6030, new PanelModel("PFC6030") },
		{ PanelModelId.Pfc6006, new PanelModel("PFC6006") },
		{ PanelModelId.Pfc6127, new PanelModel("PFC6127") },
		{ PanelModelId.Pfc6127R, new PanelModel("PFC6127R") },
		{ PanelModelId.Pfc6200, new PanelModel("PFC6200") },
		{ PanelModelId.Pfc6500, new PanelModel("PFC6500") },
		{ PanelModelId.Pfc6500R, new PanelModel("PFC6500R") },
		{ PanelModelId.Pfc6800, new PanelModel("PFC6800") },
		{ PanelModelId.Pfc4064, new PanelModel("PFC4064") },
		{ PanelModelId.P100, new PanelModel("P100") },
		{ PanelModelId.P200, new PanelModel("P200") },
		{ PanelModelId.P300, new PanelModel("P300") },
		{ PanelModelId.P400, new PanelModel("P400") },
		{ PanelModelId.P400R, new PanelModel("P400R") },
		{ PanelModelId.Ipa60, new PanelModel("IPA60", "IPA-60") },
		{ PanelModelId.Ipa100, new PanelModel("IPA100", "IPA-100") },
		{ PanelModelId.Ipa4000, new PanelModel("IPA4000", "IPA-4000") },
		{ PanelModelId.Afc50, new PanelModel("AFC50", "AFC-50") },
		{ PanelModelId.Afc100, new PanelModel("AFC100", "AFC-100") },
		{ PanelModelId.Afc1000, new PanelModel("AFC1000", "AFC-1000") },
		{ PanelModelId.Arc100, new PanelModel("ARC100", "ARC-100") },
		{ PanelModelId.Ap100, new PanelModel("AP100", "AP-100") },
		{ PanelModelId.Ap4001, new PanelModel("AP4001", "AP-4001") },
		{ PanelModelId.Gtsa7, new PanelModel("GTSA7", "GTSA-7") },
	};

	public static PanelModel Get(PanelModelId id) {
		// An id missing from the catalogue returns the default value of PanelModel rather than
		// throwing.
		return _models.GetValueOrDefault(id);
	}

	public static PanelModel Get(string applicationName) {
		// An unrecognised name maps to default(PanelModelId), so the result is whatever the
		// catalogue holds for that id, or the default when it holds nothing.
		return Get(FirmwareApplicationPanelModelIds.GetFromApplicationName(applicationName));
	}
}
