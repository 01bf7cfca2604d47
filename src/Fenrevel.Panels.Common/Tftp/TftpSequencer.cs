/*
 * Queues panels for database fetches and keeps at most four running at once. Add deduplicates by
 * the panel's Uri and merges the full-database flag. Each Service call drops finished runs, then
 * starts queued ones, calling DbFetchInternal outside the lock.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Panels.Common.Tftp
{
    public sealed class TftpSequencer
    {
        private const int MaxSimultaneous = 4;
        private readonly List<PanelItem> _queue = new List<PanelItem>();
        /// <summary>
        /// Tracks queued items for duplicate checks; the int value is always 0. Entries leave it
        /// when their item starts running, so a panel that is running can be queued again.
        /// </summary>
        private readonly SortedList<PanelItem, int> _items = new SortedList<PanelItem, int>();
        private readonly List<PanelItem> _last = new List<PanelItem>();
        private readonly object _lock = new object();

        public bool Empty => _last.Count == 0 && _queue.Count == 0;

        public void Add(ITftpSequencer sequencer, bool fullDB)
        {
            lock (_lock)
            {
                var test = new PanelItem { Sequencer = sequencer, FullDB = fullDB };
                if (_items.ContainsKey(test))
                {
                    // already have this one queued - merge the full database flag
                    _items.Where(i => i.Key.Equals(test)).Select(i => i.Key).First().FullDB |= fullDB;
                    return;
                }
                // add to queue
                _queue.Add(test);
                _items.Add(test, 0);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _last.Clear();
                _queue.Clear();
                _items.Clear();
            }
        }

        public void Service()
        {
            var runNow = new List<PanelItem>();
            lock(_lock)
            {
                // clear up last
                var clearItems = new List<PanelItem>();
                foreach (var itm in _last)
                {
                    if (!itm.Sequencer.RunningTftp)
                        clearItems.Add(itm);
                }
                foreach (var itm in clearItems)
                {
                    _last.Remove(itm);
                }
                // Example: with three still running and five queued, one item moves, reaching the
                // limit of four.
                while (_last.Count < MaxSimultaneous && _queue.Count != 0)
                {
                    if (_items.ContainsKey(_queue.First()))
                        _items.Remove(_queue.First());
                    _last.Add(_queue.First());
                    runNow.Add(_queue.First());
                    _queue.RemoveAt(0);
                }
            }
            foreach (var itm in runNow)
            {
                itm.Sequencer.DbFetchInternal(itm.FullDB);
            }
        }
    }

    /// <summary>
    /// Identity and ordering come only from Sequencer.Uri, compared with the invariant culture.
    /// FullDB is ignored, so two requests for one panel are equal.
    /// </summary>
    internal sealed class PanelItem : System.IComparable<PanelItem>
    {
        public bool FullDB { get; set; }

        public ITftpSequencer Sequencer { get; set; }

        public bool Equals(PanelItem other) => CompareTo(other) == 0;

        int System.IComparable<PanelItem>.CompareTo(PanelItem other) => CompareTo(other);

        private int CompareTo(object oth)
        {
            if (oth is PanelItem pan)
            {
                if (pan.Sequencer.Uri == Sequencer.Uri) return 0;
                return string.Compare(pan.Sequencer.Uri, Sequencer.Uri, System.StringComparison.InvariantCulture) > 0 ? 1 : -1;
            }
            throw new System.ArgumentException("other is not a PanelItem");
        }
    }
}
