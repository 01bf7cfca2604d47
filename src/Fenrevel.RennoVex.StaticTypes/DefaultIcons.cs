/*
 * Maps each device or application kind to a fixed icon file name, held as internal static readonly
 * strings. The class only stores the names and does not load, locate or check any image file.
 */
namespace Fenrevel.RennoVex.StaticTypes;

internal static class DefaultIcons
{
    internal static readonly string Application = "pc.png";
    internal static readonly string Unspecified = "unspecified.png";
    internal static readonly string ExternalPowerSupply = "psn-1000e.png";
    internal static readonly string HornStrobe = "hs-24.png";
    internal static readonly string NotificationApplianceCircuit = "pad100-nac.png";
    internal static readonly string PhotoDetector = "pad300-pd.png";
    internal static readonly string HeatDetector = "pad300-hd.png";
    internal static readonly string SingleInputModule = "pad100-sim.png";
    internal static readonly string RelayModule = "pad100-rm.png";
    internal static readonly string CoDetector = "pad300-cd.png";
    internal static readonly string CoDetectorWithSounderBase = "pad300-cd-sb.png";
    internal static readonly string CoDetectorWithRelayBase = "pad300-cd-rb.png";
    internal static readonly string PhotoCoDetector = "pad300-pcd.png";
    internal static readonly string TwoRelayTwoInput = "pad100-trti.png";
    /// <summary>
    /// The fan damper has two names, one for open/on and one for closed/off, rather than a single
    /// device icon.
    /// </summary>
    internal static readonly string FanDamperOpenOn = "fandamperopenon.png";
    internal static readonly string FanDamperClosedOff = "fandamperclosedoff.png";
    internal static readonly string ManualOverride = "manualoverride.png";
}
