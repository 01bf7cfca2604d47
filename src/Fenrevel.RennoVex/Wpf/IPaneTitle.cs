/*
 * Exposes a pane's title as a read-only string.
 */
namespace Fenrevel.RennoVex.Wpf
{
    public interface IPaneTitle
    {
        string Title { get; }
    }
}
