namespace Fenrevel.RennoVex.StaticTypes;

/// <summary>
/// The instance kinds of a fire-panel network object type, its middle byte (FirePanelNetworkOffsets):
/// Fenrevel.FenrevelServer PanelRoute takes an object's name from the panel, P-Link, point or zone by them.
/// </summary>
public static partial class ObjectTypes
{
    public static class NetworkHead
    {
        public const uint InstanceType = FirePanelNetworkOffsets.Panel >> 16;
    }

    public static class NetworkDevice
    {
        public const uint InstanceType = FirePanelNetworkOffsets.PLink >> 16;
    }

    public static class NetworkPoint
    {
        public const uint InstanceType = FirePanelNetworkOffsets.Device >> 16;
    }

    public static class NetworkZone
    {
        public const uint InstanceType = FirePanelNetworkOffsets.Zone >> 16;
    }
}
