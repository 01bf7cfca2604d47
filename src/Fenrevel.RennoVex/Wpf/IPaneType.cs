/*
 * A pane type with an id that creates panes from string arguments and links hide and activate pane
 * types by their ids.
 */
namespace Fenrevel.RennoVex.Wpf
{
    public interface IPaneType
    {
        string Id { get; }

        void SetLinkHideActivate(string hidePaneTypeId, string activatePaneTypeId);

        Pane CreatePane(params string[] args);
    }
}
