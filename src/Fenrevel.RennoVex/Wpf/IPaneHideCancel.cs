/*
 * Exposes a predicate command associated with cancelling a pane hide.
 */
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf
{
    public interface IPaneHideCancel
    {
        IPredicateCommand Command { get; }
    }
}
