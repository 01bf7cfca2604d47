using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;

namespace Fenrevel.RennoVex.Network.Client
{
    // by default, FD client handlers indefinitely keep a dictionary that pairs
    // requests and replies and don't really remove stuff from it.  Since only
    // one client lives per process, this can grow forever.  The TIDManager
    // class purges its own dictionary occasionally to mitigate the memory
    // usage for an individual client.
    internal class TIDManager
    {
        public TIDManager(CancellationToken token, IApplicationExit exiter)
        {
            _token = token;

            // The purge loop runs in the background for the life of the token; an exception in it
            // is logged and passed to the exiter.
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () => { await Purge(); }), exiter);
        }
        private async Task Purge()
        {
            while (!_token.IsCancellationRequested)
            {
                // sleep
                try
                {
                    // Cancellation only ends the wait; one more purge pass still runs before the
                    // loop condition ends the loop.
                    await Task.Delay(1000, _token).ConfigureAwait(false);
                }
                catch(TaskCanceledException)
                {
                    // we want this to complete and dump out cleanly on a shutdown signal, so just suppress here
                }

                lock (_lock)
                {
                    var keysToRemove = new List<uint>();
                    DateTime now = DateTime.Now;
                    foreach (var x in _tidList)
                    {
                        // Entries older than 30 seconds go, so a reply arriving later finds no
                        // destination.
                        if (x.Value.Time < now)
                        {
                            keysToRemove.Add(x.Key);
                        }
                    }
                    foreach (uint x in keysToRemove)
                    {
                        _tidList.Remove(x);
                    }
                }
            }
        }

        private readonly Dictionary<uint, TidEntry> _tidList =
            new Dictionary<uint, TidEntry>();

        private readonly object _lock = new object();
        private uint _originatingTid = 1;
        private CancellationToken _token;

        public uint Add(string destination)
        {
            lock (_lock)
            {
                // IDs run from 1 to 99999 and then start over at 1; 0 is never issued, and a
                // still-pending entry with a reused ID is overwritten.
                uint currentTid = _originatingTid++;
                if (currentTid >= 100000)
                {
                    _originatingTid = 1;
                    currentTid = _originatingTid++;
                }
                _tidList[currentTid] = new TidEntry(destination);
                return currentTid;
            }
        }

        /// <summary>
        /// Each ID is matched only once; an unknown or expired ID returns an empty string.
        /// </summary>
        public string Match(uint tid)
        {
            string retValue = String.Empty;
            lock (_lock)
            {
                if (_tidList.ContainsKey(tid))
                {
                    retValue = _tidList[tid].Destination;
                    _tidList.Remove(tid);
                }
            }
            return retValue;
        }
    }

    internal struct TidEntry
    {
        public TidEntry(string dest)
        {
            Destination = dest;
            // Fixed to 30 seconds from creation; Purge removes the entry once this time has
            // passed.
            Time = DateTime.Now + new TimeSpan(0, 0, 30 /*seconds*/);
        }

        public DateTime Time { get; }

        public string Destination { get; }
    }
}
