/*
 * Registry of pane types keyed by Id, compared ordinally so case matters; Resolve returns null for
 * an unknown id, and Register returns the same instance it was given.
 */
using Fenrevel.RennoVex.Util;

namespace Fenrevel.RennoVex.Wpf;

public sealed class PaneTypeCatalog
{
    private Dictionary<string, IPaneType> PaneTypes { get; } = new(StringComparer.Ordinal);

    public IPaneType Register(IPaneType paneType)
    {
        PaneTypes.AddOrReplace(paneType.Id, paneType);
        return paneType;
    }
    
    public IPaneType? Resolve(string paneTypeId) => PaneTypes.GetValueOrDefault(paneTypeId);
}
