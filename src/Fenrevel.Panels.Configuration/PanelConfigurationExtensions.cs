/*
 * Tells whether a network panel or building definition is marked in use, by testing the in-use bit
 * of its Flags.
 */
#region using

using Fenrevel.Panels.Configuration.PanelFlash;

#endregion

namespace Fenrevel.Panels.Configuration;

public static class NetworkPanelExtensions
{
    public static bool IsInUse(this PanelDefinition source)
    {
        return source.Flags.HasFlag(NetworkPanelFlags.NetworkPanelInUse);
    }
}

public static class BuildingExtensions
{
    public static bool IsInUse(this BuildingDefinition source)
    {
        return source.Flags.HasFlag(NetworkBuildingFlags.NetworkBuildingInUse);
    }
}
