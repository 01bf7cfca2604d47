/*
 * Describes a starting layout: document pane factories plus left and right anchorable groups, with
 * dock widths of 260 by default.
 */
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf;

public sealed class LayoutDefinition
{
    /// <summary>
    /// The right side takes half the main display's scaled width, so 1920 gives 960. Each access
    /// builds a new definition, so callers can fill its collections without sharing them.
    /// </summary>
    public static LayoutDefinition VerticalSplit => new()
    {
        RightAnchoredWidth = new GridLength(Displays.Main.ScaledBounds.Width / 2),
    };
    
    public static LayoutDefinition Single => new();
    
    public GridLength RightAnchoredWidth { get; set; } = new(260);
    
    public GridLength LeftAnchoredWidth { get; set; } = new(260);
    
    public ICollection<PaneFactory> DocumentPanes { get; } = new List<PaneFactory>();
    
    public ICollection<PaneFactoryAnchorableGroup> LeftAnchoredPanes { get; } = new List<PaneFactoryAnchorableGroup>();

    public ICollection<PaneFactoryAnchorableGroup> RightAnchoredPanes { get; } = new List<PaneFactoryAnchorableGroup>();
}
