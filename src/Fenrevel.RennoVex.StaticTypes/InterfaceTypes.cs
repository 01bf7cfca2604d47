namespace Fenrevel.RennoVex.StaticTypes;

/// <summary>
/// The middle byte (table) of a fire-panel network code, as Fenrevel.FenrevelServer PanelRoute builds it with
/// NetworkIdentifier.Create(NetworkTypeId.Fenrevel, table, index): for signal types the panel
/// troubles, P-Link troubles and dialer accounts (see FenrevelSignalOffsets and SignalTypeId), for
/// object types the panel itself (FirePanelNetworkOffsets.Panel, ObjectTypes.NetworkHead).
/// </summary>
public static class InterfaceTypes
{
    public const uint System = 0;
    public const uint Panel = 0;
    public const uint PLink = 2;
    public const uint Zone = 3;
}
