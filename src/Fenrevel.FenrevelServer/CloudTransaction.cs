/*
 * Tracks one cloud transaction's id and source with a stopwatch started at construction; IsDone
 * reports true once ten seconds have elapsed.
 */
using System;
using System.Diagnostics;

namespace Fenrevel.FenrevelServer;

internal sealed class CloudTransaction
{
    private static readonly TimeSpan _cloudTimeout = TimeSpan.FromSeconds(10);
    private readonly Stopwatch _timeout = new();

    public CloudTransaction()
    {
        _timeout.Start();
    }

    public uint Tid { get; set; }

    public string? Source { get; set; }

    public bool IsDone()
    {
        return _timeout.ElapsedMilliseconds >= _cloudTimeout.TotalMilliseconds;
    }
}
