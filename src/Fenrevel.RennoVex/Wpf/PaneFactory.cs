/*
 * Deferred pane creation for layout definitions. A PaneFactory pairs a pane type with arguments. A
 * tab group collects factories shown as tabs of one pane, and Layout stacks an anchorable group's
 * tab groups vertically.
 */
namespace Fenrevel.RennoVex.Wpf;

public sealed class PaneFactory
{
    public PaneFactory(IPaneType paneType, params string[] arguments)
    {
        PaneType = paneType;
        // A null params array becomes empty, so the pane type is given an array rather than null.
        Arguments = arguments ?? Array.Empty<string>();
    }
    
    private IPaneType PaneType { get; }

    private string[] Arguments { get; }

    /// <summary>
    /// Asks the type for a pane on every call; nothing is cached here.
    /// </summary>
    public Pane Create() => PaneType.CreatePane(Arguments);
}

public sealed class PaneFactoryAnchorableGroup : Collection<PaneFactoryTabGroup>
{
    public PaneFactoryAnchorableGroup(PaneFactoryTabGroup paneTabGroup)
    {
        Add(paneTabGroup);
    }
    
    public PaneFactoryAnchorableGroup(IEnumerable<PaneFactoryTabGroup> paneTabGroups)
    {
        paneTabGroups.ForEach(Add);
    }
}

public sealed class PaneFactoryTabGroup : Collection<PaneFactory>
{
    public PaneFactoryTabGroup(PaneFactory pane)
    {
        Add(pane);
    }
    
    public PaneFactoryTabGroup(IEnumerable<PaneFactory> panes)
    {
        panes.ForEach(Add);
    }
}
