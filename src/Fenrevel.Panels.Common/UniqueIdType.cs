namespace Fenrevel.Panels.Common;

/// <summary>
/// The order fixes the numeric values. Inserting a member shifts every later value.
/// </summary>
public enum UniqueIdType
{
    Panel,
    PLinkModule,
    PLinkHardware,
    Point,
    SubPoint,
    Zone,
    /// <summary>
    /// A network panel's id (Fenrevel.FenrevelServer PanelRoute).
    /// </summary>
    Network
}
