/*
 * Keeps a lock-guarded set of client connections and, from a background loop started by the
 * constructor, calls HeartbeatCheck on every registered connection once per 75-second period until
 * the token is cancelled.
 */
using Fenrevel.Core.App;

namespace Fenrevel.Panels.Common;

internal sealed class ConnectionManager
{
    private readonly object _lock = new();
    /// <summary>
    /// Used as a set: only the keys matter, so adding a duplicate is ignored.
    /// </summary>
    private readonly Dictionary<ClientConnection, bool> _connections = [];
    private readonly TimeSpan _heartbeatPeriod = TimeSpan.FromSeconds(75);

    public ConnectionManager(IApplicationExit exiter, CancellationToken token)
    {
        _ = Task.Run(async () => await Service(token)).WithLoggingAndStop(exiter);
    }

    public void Add(ClientConnection? connection)
    {
        if (connection == null)
            return;

        lock (_lock)
        {
            if (!_connections.ContainsKey(connection))
                _connections.Add(connection, true);
        }
    }

    public void Remove(ClientConnection? connection)
    {
        if (connection == null)
            return;

        lock (_lock)
        {
            if (_connections.ContainsKey(connection))
                _connections.Remove(connection);
        }
    }

    private async Task Service(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            // Cancelling during the wait makes Task.Delay throw and ends the loop.
            await Task.Delay(_heartbeatPeriod, token);

            // Holding the lock while checking makes Add and Remove wait until every check
            // finishes.
            lock (_lock)
            {
                foreach (var i in _connections)
                {
                    i.Key.HeartbeatCheck();
                }
            }
        }
    }
}
