namespace Fenrevel.RennoVex.StaticTypes;

/// <summary>
/// The middle byte (table) of a fire-panel network signal code, as 013 PanelRoute builds it with
/// NetworkIdentifier.Create(NetworkTypeId.Fenrevel, table, index): panel troubles, the network
/// panels, P-Link troubles and the dialer accounts (see FenrevelSignalOffsets and SignalTypeId).
/// </summary>
public static class InterfaceTypes
{
    public const uint System = 0;
    public const uint Panel = 1;
    public const uint PLink = 2;
    public const uint Zone = 3;
}
