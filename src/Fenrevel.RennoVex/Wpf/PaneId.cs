/*
 * Identifies a pane by its type id and arguments, and converts to and from the string stored as a
 * dock content id.
 */
using Fenrevel.Core.App;

namespace Fenrevel.RennoVex.Wpf;

public sealed class PaneId
{
    public PaneId(string paneTypeId, params string[] arguments)
    {
        PaneTypeId = paneTypeId;
        Arguments = arguments ?? Array.Empty<string>();
    }
    
    public string PaneTypeId { get; }

    public IEnumerable<string> Arguments { get; }

    /// <summary>
    /// The first value is the type id and the rest are arguments, in the same order ToString writes
    /// them; for example, the values trend and 7 give type trend with argument 7.
    /// </summary>
    public static PaneId FromString(string id)
    {
        var args = MultiValueString.FromString(id).GetValues().ToList();

        return new PaneId(args[0], args.Skip(1).ToArray());
    }

    public override string ToString() => (string)MultiValueString.Create(PaneTypeId.ToEnumerable().Concat(Arguments).ToArray());
}
