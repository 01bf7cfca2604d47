/*
 * Keeps a set of ids marked as disabled. Adding an id that is already present leaves one entry,
 * removing an absent id does nothing, and Clear re-enables every id.
 */
using System.Collections.Generic;

namespace Fenrevel.FenrevelServer;

public sealed class DisableMask
{
    private readonly HashSet<string> _disabledPoints = new();

    public void Add(string uniqueId)
    {
        Remove(uniqueId);
        _disabledPoints.Add(uniqueId);
    }

    public void Remove(string uniqueId)
    {
        if (_disabledPoints.Contains(uniqueId))
        {
            _disabledPoints.Remove(uniqueId);
        }
    }

    public bool IsDisabled(string uniqueId) => _disabledPoints.Contains(uniqueId);

    public void Clear()
    {
        _disabledPoints.Clear();
    }

}
