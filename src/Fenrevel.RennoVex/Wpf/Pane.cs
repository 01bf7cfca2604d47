/*
 * Holds one open pane: its PaneId, title, close-on-hide flag, and its view and hide settings,
 * which are built lazily. PaneType.CreatePane builds it and Layout reads it when adding it to the
 * dock. The small internal classes hold the title, the close command, and the link between the
 * pane to hide and the pane to activate.
 */
namespace Fenrevel.RennoVex.Wpf;

internal sealed class PaneTitle : BindableBase, IPaneTitle 
{
    public PaneTitle(string title)
    {
        Title = title;
    }
    
    public string Title { get; }
}

internal sealed class PaneHideCancel : BindableBase, IPaneHideCancel
{
    public PaneHideCancel(IPredicateCommand closeCommand)
    {
        Command = closeCommand;
    }
    
    public IPredicateCommand Command { get; }
}

/// <summary>
/// Pairs the id of a pane to hide with the id of a pane to activate, plus the command that opens
/// it.
/// </summary>
internal sealed class PaneHideActivate : IPaneHideActivate
{
    public PaneHideActivate(PaneId hidePaneId, PaneId activatePaneId, ICommand openCommand)
    {
        HidePaneId = hidePaneId;
        ActivatePaneId = activatePaneId;
        OpenCommand = openCommand;
    }
    
    public PaneId HidePaneId { get; }

    public PaneId ActivatePaneId { get; }
    
    public ICommand OpenCommand { get; }
}

/// <summary>
/// Represents pane instance.
/// </summary>
public sealed class Pane
{
    /// <summary>
    /// Each factory runs at most once, on the first read of its property, so the view is created
    /// only when something asks for it and later reads return the same instance.
    /// </summary>
    private readonly Lazy<object> _view;
    private readonly Lazy<IPaneHideCancel> _hideCancel;
    private readonly Lazy<IPaneHideActivate> _hideActivate;
    
    public Pane(PaneId id, IPaneTitle title, Func<IPaneHideCancel> hideCancel, Func<IPaneHideActivate> hideActivate, Func<object> createView, bool closeOnHide)
    {
        Id = id;
        Title = title;
        CloseOnHide = closeOnHide;
        _hideCancel = new Lazy<IPaneHideCancel>(hideCancel);
        _hideActivate = new Lazy<IPaneHideActivate>(hideActivate);
        _view = new Lazy<object>(createView);
    }
    
    public PaneId Id { get; }

    public IPaneTitle Title { get; }

    public bool CloseOnHide { get; }

    public IPaneHideCancel HideCancel => _hideCancel.Value;

    public IPaneHideActivate HideActivate => _hideActivate.Value;

    public object View => _view.Value;
}
