/*
 * Base class for pane kinds. CreatePane makes the id and title at once, but passes the close
 * settings, the hide/activate link and the view as factories that the Pane runs lazily. Subclasses
 * supply CreateView and may override the title, the close command and the open command.
 */
namespace Fenrevel.RennoVex.Wpf;

public abstract class PaneType : IPaneType
{
    private PaneId _hidePane;
    private PaneId _activatePane;
    
    protected PaneType(string id, bool closeOnHide = false)
    {
        Id = id;
        CloseOnHide = closeOnHide;
    }

    public string Id { get; }

    public bool CloseOnHide { get; }

    protected virtual string GetTitleText(string[] args) => Id;

    /// <summary>
    /// Returns null unless overridden, and GetClose then passes that null to PaneHideCancel.
    /// </summary>
    protected virtual IPredicateCommand? GetPaneCloseCommand(string[] args) => null;

    protected virtual ICommand? GetPaneOpenCommand() => null;

    protected virtual IPaneTitle GetTitle(string[] args) => new PaneTitle(GetTitleText(args));

    /// <summary>
    /// Reads the link fields when the pane first needs its HideActivate, so a SetLinkHideActivate
    /// call made after CreatePane but before that read still takes effect.
    /// </summary>
    protected virtual IPaneHideActivate GetLinkedPane() => new PaneHideActivate(_hidePane, _activatePane, GetPaneOpenCommand()!);

    protected abstract object CreateView(string[] args);

    protected virtual IPaneHideCancel GetClose(string[] args) => new PaneHideCancel(GetPaneCloseCommand(args)!);
    
    public void SetLinkHideActivate(string hidePaneTypeId, string activatePaneTypeId)
    {
        _hidePane = new PaneId(hidePaneTypeId);
        _activatePane = new PaneId(activatePaneTypeId);
    }

    public virtual Pane CreatePane(params string[] args) =>
        new(new PaneId(Id, args), GetTitle(args), () => GetClose(args), GetLinkedPane, () => CreateView(args), CloseOnHide);
}
