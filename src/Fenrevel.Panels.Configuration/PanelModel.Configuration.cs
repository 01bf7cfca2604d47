/*
 * Answers model-specific capability and hardware-limit questions for a PanelModel, each by testing
 * its ModelId against fixed sets of model ids. Several answers reuse others:
 * AllowsAlarmVerificationTimer follows AllowsCanada, and CanSendPeriodicDetectorStatusEmails
 * follows SupportsDeviceSensitivity. IsProtected follows the private IsBrandedPanel, and five card
 * limits share DefaultMaximumForIndividualPLinks. Changing one base set therefore changes every
 * query built on it. IsGen2, IsBigPanel and IsSmallPanel are the groupings that most limits key
 * on.
 */
#region using

using Fenrevel.Panels.Configuration.PanelFlash;

#endregion

namespace Fenrevel.Panels.Configuration;

public static class PanelModelExtensions
{
    /// <summary>
    /// Only the Pfc6006 returns true, and AllowsAlarmVerificationTimer returns the same answer.
    /// </summary>
    public static bool AllowsCanada(this PanelModel source)
    {
        return source.ModelId is PanelModelId.Pfc6006;
    }

    /// <summary>
    /// True for every model except the Pfc4064 and Pfc6006, the same pair that
    /// SupportsDeviceSensitivity excludes.
    /// </summary>
    public static bool AllowsSlcBlinkEnable(this PanelModel source)
    {
        return !source.ModelId.In(PanelModelId.Pfc4064, PanelModelId.Pfc6006);
    }

    public static bool SupportsLowTempSupervisory(this PanelModel source)
    {
        // True for Gen2 models other than the Pfc4064.
        return source.IsGen2() && source.ModelId is not PanelModelId.Pfc4064;
    }

    public static bool AllowsAlarmVerificationTimer(this PanelModel source)
    {
        return source.AllowsCanada();
    }

    public static bool SupportsCrossZones(this PanelModel source)
    {
        return source.ModelId is not PanelModelId.Pfc6006;
    }

    public static bool SupportsDeviceSensitivity(this PanelModel source)
    {
        return !source.ModelId.In(PanelModelId.Pfc4064, PanelModelId.Pfc6006);
    }

    public static bool CanSendPeriodicDetectorStatusEmails(this PanelModel source)
    {
        return source.SupportsDeviceSensitivity();
    }

    /// <summary>
    /// This set drives SupportsLowTempSupervisory, the IsGen2 property of PanelConfiguration, and
    /// the Idc6 and Mc1000 limits.
    /// </summary>
    public static bool IsGen2(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.JfsIP60,
            PanelModelId.JfsIP127,
            PanelModelId.JfsIP4000,
            PanelModelId.Pfc4064,
            PanelModelId.Arc100,
            PanelModelId.Ipa60,
            PanelModelId.Ipa100,
            PanelModelId.Ipa4000,
            PanelModelId.Afc50,
            PanelModelId.Afc100,
            PanelModelId.Afc1000,
            PanelModelId.Ap100,
            PanelModelId.Ap4001,
            PanelModelId.Gtsa7);
    }

    /// <summary>
    /// The Afc1000 is in both this set and IsSmallPanel. MaximumAllowablePLinkDevices resolves it
    /// explicitly, while MaximumAllowableDrv50OrLed16Cards treats it as big.
    /// </summary>
    public static bool IsBigPanel(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.JfsIP4000,
            PanelModelId.Pfc6500,
            PanelModelId.Pfc6500R,
            PanelModelId.Pfc6800,
            PanelModelId.P400,
            PanelModelId.P400R,
            PanelModelId.Ipa4000,
            PanelModelId.Afc1000);
    }

    public static bool IsSmallPanel(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.Pfc6006,
            PanelModelId.Pfc4064,
            PanelModelId.Pfc6075,
            PanelModelId.Pfc6075R,
            PanelModelId.Pfc6030,
            PanelModelId.Pfc6127,
            PanelModelId.Pfc6127R,
            PanelModelId.Pfc6200,
            PanelModelId.P100,
            PanelModelId.P200,
            PanelModelId.P300,
            PanelModelId.JfsIP60,
            PanelModelId.JfsIP127,
            PanelModelId.Afc1000,
            PanelModelId.Ipa60,
            PanelModelId.Ipa100);
    }

    public static bool AllowsReleasing(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.JfsIP60,
            PanelModelId.JfsIP127,
            PanelModelId.JfsIP4000,
            PanelModelId.Pfc6075R,
            PanelModelId.Pfc6127R,
            PanelModelId.Pfc6500R,
            PanelModelId.P400R,
            PanelModelId.Ipa60,
            PanelModelId.Ipa100,
            PanelModelId.Ipa4000,
            PanelModelId.Arc100);
    }

    /// <summary>
    /// Protected means branded here: the three JfsIP models plus the three Ipa models.
    /// </summary>
    public static bool IsProtected(this PanelModel source)
    {
        return source.IsBrandedPanel();
    }

    public static bool BuiltInPowerSupplyHasIOCircuits(this PanelModel source)
    {
        return !source.ModelId.In(PanelModelId.Pfc6030,
            PanelModelId.Pfc6006,
            PanelModelId.P100,
            PanelModelId.Pfc4064);
    }

    public static bool IsJanusPanel(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.JfsIP60, PanelModelId.JfsIP127, PanelModelId.JfsIP4000);
    }

    public static bool IsPSeriesPanel(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.P100, PanelModelId.P200, PanelModelId.P300, PanelModelId.P400,
            PanelModelId.P400R);
    }

    public static bool IsIpaSeriesPanel(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.Ipa60, PanelModelId.Ipa100, PanelModelId.Ipa4000);
    }

    public static bool Is6500Panel(this PanelModel source)
    {
        return source.ModelId is PanelModelId.Pfc6500;
    }

    /// <summary>
    /// True for the P-series, the Ipa series and the Pfc6500, but not the Pfc6500R.
    /// </summary>
    public static bool IsFenrevelPanel(this PanelModel source)
    {
        return source.IsPSeriesPanel() || source.IsIpaSeriesPanel() || source.Is6500Panel();
    }

    /// <summary>
    /// Covers everything outside that group and the JfsIP models, including models no other set
    /// names.
    /// </summary>
    public static bool IsNonExclusivePanel(this PanelModel source)
    {
        return !(source.IsFenrevelPanel() || source.IsJanusPanel());
    }

    public static bool AllowedInPanelNetwork(this PanelModel source)
    {
        return source.ModelId.In(PanelModelId.Pfc4064,
            PanelModelId.Ipa60,
            PanelModelId.Ipa100,
            PanelModelId.Ipa4000,
            PanelModelId.Afc50,
            PanelModelId.Afc100,
            PanelModelId.Afc1000);
    }

    /// <summary>
    /// Network-capable models need 7.0, except the Pfc4064, which needs 6.0. Every other model gets
    /// decimal.MaxValue, which no smaller version meets.
    /// </summary>
    public static decimal RequiredFirmwareVersionForNetwork(this PanelModel source)
    {
        return source.AllowedInPanelNetwork()
            ? source.ModelId != PanelModelId.Pfc4064 ? 7.0m : 6.0m
            : decimal.MaxValue;
    }

    /// <summary>
    /// The checks run in order. Big panels other than the Afc1000 get 128, small panels and the
    /// Afc1000 get 64, the Afc50, Afc100 and Arc100 get 32, and all remaining models get 0. For
    /// example, the Pfc6500 is big and gets 128, while the Gtsa7 is in no set and gets 0.
    /// </summary>
    public static int MaximumAllowablePLinkDevices(this PanelModel source)
    {
        if (source.ModelId is not PanelModelId.Afc1000 && source.IsBigPanel())
        {
            return 128;
        }

        if (source.IsSmallPanel() || source.ModelId is PanelModelId.Afc1000)
        {
            return 64;
        }

        return source.ModelId.In(PanelModelId.Afc50,
            PanelModelId.Afc100,
            PanelModelId.Arc100)
            ? 32
            : 0;
    }

    public static int MaximumAllowablePLinkSlcModules(this PanelModel source)
    {
        // Models not listed, such as the Pfc6006, Pfc4064, P100 and P200, get 0.
        return source.ModelId switch
        {
            PanelModelId.Pfc6800 => 7,
            PanelModelId.JfsIP4000 => 32,
            PanelModelId.Afc1000 => 32,
            PanelModelId.Ipa4000 => 32,
            PanelModelId.Pfc6500 => 31,
            PanelModelId.Pfc6500R => 31,
            PanelModelId.P400 => 15,
            PanelModelId.P400R => 15,
            PanelModelId.Pfc6127 => 2,
            PanelModelId.Pfc6127R => 2,
            PanelModelId.P300 => 2,
            PanelModelId.JfsIP60 => 1,
            PanelModelId.JfsIP127 => 1,
            PanelModelId.Pfc6200 => 1,
            PanelModelId.Afc50 => 1,
            PanelModelId.Afc100 => 1,
            PanelModelId.Ipa60 => 1,
            PanelModelId.Ipa100 => 1,
            PanelModelId.Arc100 => 1,
            _ => 0
        };
    }

    public static int MaximumInternalSlcPoints(this PanelModel source)
    {
        switch (source.ModelId)
        {
            case PanelModelId.Pfc6006:
            case PanelModelId.Pfc4064:
                return 0;
            case PanelModelId.Pfc6030:
            case PanelModelId.P100:
                return 30;
            case PanelModelId.JfsIP60:
            case PanelModelId.Ipa60:
                return 60;
            case PanelModelId.Pfc6075:
            case PanelModelId.Pfc6075R:
            case PanelModelId.P200:
                return 75;
            case PanelModelId.Afc100:
            case PanelModelId.Arc100:
                return 100;
            case PanelModelId.Afc50:
                return 50;
            // Any model not listed gets 127, for example the JfsIP127 and the Pfc6500.
            default:
                return 127;
        }
    }

    public static int MaximumAllowableClassACards(this PanelModel source)
    {
        return source.ModelId is not PanelModelId.Pfc6006 ? 1 : 0; // The 6006 does not support Class A
    }

    public static int MaximumAllowableKeypads(this PanelModel source)
    {
        return source.ModelId is PanelModelId.Pfc6006 ? 4 : 31;
    }

    public static int MaximumAllowableIdc6Cards(this PanelModel source)
    {
        // Precedence groups this as (not Gen2 or Arc100) ? 0 : 31, so the Arc100 is the Gen2 model
        // with no Idc6 cards.
        return !source.IsGen2() || source.ModelId is PanelModelId.Arc100 ? 0 : 31;
    }

    public static int MaximumAllowableDrv50OrLed16Cards(this PanelModel source)
    {
        // The Pfc6006 gets 0, big panels get 62 (the Afc1000 included), and every other model gets
        // 10.
        return source.ModelId is not PanelModelId.Pfc6006 ? (source.IsBigPanel() ? 62 : 10) : 0;
    }

    public static int MaximumAllowableMc1000Hosts(this PanelModel source)
    {
        return !source.IsGen2() ? 0 : 31;
    }

    /// <summary>
    /// Gen2 models allow 31 hosts but only 1 client; other models allow none.
    /// </summary>
    public static int MaximumAllowableMc1000Clients(this PanelModel source)
    {
        return source.IsGen2() ? 1 : 0;
    }

    /// <summary>
    /// This limit and the next four return DefaultMaximumForIndividualPLinks: 0 for the Pfc6006 and
    /// 31 for every other model.
    /// </summary>
    public static int MaximumAllowablePowerSupplies(this PanelModel source)
    {
        return source.DefaultMaximumForIndividualPLinks();
    }

    public static int MaximumAllowableRelay5Cards(this PanelModel source)
    {
        return source.DefaultMaximumForIndividualPLinks();
    }

    public static int MaximumAllowableFcb1000Cards(this PanelModel source)
    {
        return source.DefaultMaximumForIndividualPLinks();
    }

    public static int MaximumAllowableSpg1000Cards(this PanelModel source)
    {
        return source.DefaultMaximumForIndividualPLinks();
    }

    public static int MaximumAllowableFib1000Cards(this PanelModel source)
    {
        return source.DefaultMaximumForIndividualPLinks();
    }

    /// <summary>
    /// Within this class, only IsProtected calls it.
    /// </summary>
    private static bool IsBrandedPanel(this PanelModel source)
    {
        return source.IsJanusPanel() || source.ModelId.In(PanelModelId.Ipa60,
            PanelModelId.Ipa100,
            PanelModelId.Ipa4000);
    }

    private static int DefaultMaximumForIndividualPLinks(this PanelModel source)
    {
        return source.ModelId is PanelModelId.Pfc6006 ? 0 : 31; // The 6006 does not support any of these
    }
}
