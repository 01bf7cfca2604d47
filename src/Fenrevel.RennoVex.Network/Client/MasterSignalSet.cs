/*
 * Tracks the live off-normal signals of a set of URIs in a dictionary keyed by Signal.Key, and
 * reports each change to an optional ISignalUpdater as a shallow copy. Add merges each incoming
 * signal with the stored entry and, from alarm state and panel or local acknowledgement, decides
 * whether to store, replace, remove, patch in place or ignore it. Mark and Sweep form a
 * mark-and-sweep pass: Mark flags entries under a URI, refreshes through Add, SetUnreliable or
 * UnMark clear the flag, and Sweep deletes whatever is still flagged. The other public methods
 * ack, clear, reset or re-announce entries by URI, and a URI can also cover its child paths. Every
 * public method that touches the dictionary takes the same lock, and notifications are raised
 * while that lock is held.
 */
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.RennoVex.Network.Client
{
    public class MasterSignalSet
    {
        /// <summary>
        /// The updater may be null, in which case changes are tracked but no notifications go out;
        /// ackFollowsPanel ties the local ack flag to the panel ack flag inside Add.
        /// </summary>
        public MasterSignalSet(ISignalUpdater iface, bool ackFollowsPanel)
        {
            _signalUpdater = iface;
            _ackFollowsPanel = ackFollowsPanel;
        }

        private readonly ISignalUpdater _signalUpdater;
        private readonly bool _ackFollowsPanel;

        private readonly object _lock = new object();
        /// <summary>
        /// Entries enter only as ShallowCopy results of off-normal signals, so later changes to the
        /// caller's object don't reach the table; SetNormal removes whatever it turns normal.
        /// </summary>
        private readonly Dictionary<string, Signal> _signalSet =
            new Dictionary<string, Signal>();

        public void Add(Signal newSignal)
        {
            lock (_lock)
            {
                // Categories that aren't stored (see IsSignalStored) are never kept: the signal is
                // flagged off-normal and announced once, so listeners still see it.
                if (!IsSignalStored(newSignal))
                {
                    var ackedSignal = newSignal;
                    ackedSignal.OffNormal = true;
                    RaiseSignalUpdate(ackedSignal);
                }
                else
                {
                    var oldSignal = _signalSet.ContainsKey(newSignal.Key)
                        ? _signalSet[newSignal.Key] : null;

                    // A first sighting is kept only if it is off-normal, and a normal signal for
                    // an unknown key is dropped without notice; with an existing entry, the later
                    // branch runs only for an off-normal or fully unacked signal of the same type,
                    // so an acked normal arrival or a type mismatch changes nothing.
                    if (oldSignal == null)
                    {
                        //we don't have it stored
                        //cosmic filter alarms have ObjectTypeId = None
                        //going to need objType to print objName
                        if (newSignal.OffNormal)
                        {
                            // Info signals, and panel-acked ones when local ack follows the panel,
                            // start out locally acked; the flag is set before the copy, so the
                            // stored entry and the notification both carry it.
                            if (newSignal.SignalTypeId == SignalTypeId.Info
                                || (newSignal.PanelAck && _ackFollowsPanel))
                            {
                                newSignal.LocalAck = true;
                            }
                            _signalSet[newSignal.Key] = newSignal.ShallowCopy();
                            RaiseSignalUpdate(newSignal);
                        }
                    }
                    else if (newSignal.OffNormal || (!newSignal.PanelAck && !newSignal.LocalAck))
                    {
                        //we have it stored
                        if (!oldSignal.OffNormal && (oldSignal.PanelAck || oldSignal.LocalAck))
                        {
                            // (panel, local) acked normal, ignore
                        }
                        else if (oldSignal.SignalTypeId == newSignal.SignalTypeId)
                        {
                            // Same state and same panel ack: the stored object is patched in
                            // place, so nothing is rewritten into the dictionary, and a
                            // notification goes out only if an identity field changed, an
                            // unreliable flag was lifted or the local ack was dropped.
                            if (oldSignal.OffNormal == newSignal.OffNormal
                                && oldSignal.PanelAck == newSignal.PanelAck)
                            {
                                // (normal -> normal) or (alarm unacked -> alarm unacked)
                                // keep receive time the same
                                // there may be non-static field changes, like text alarm messages,
                                // so keep the update
                                oldSignal.Marked = false;
                                bool changed = false;
                                if (UpdateNonStateFields(oldSignal, newSignal) || oldSignal.Unreliable)
                                {
                                    oldSignal.Unreliable = false;
                                    changed = true;
                                }
                                // When local ack follows the panel, a report without panel ack
                                // withdraws an earlier local ack.
                                if (_ackFollowsPanel && !newSignal.PanelAck && oldSignal.LocalAck)
                                {
                                    oldSignal.LocalAck = false;
                                    changed = true;
                                }
                                if (changed)
                                {
                                    RaiseSignalUpdate(oldSignal);
                                }
                            }
                            else if (oldSignal.OffNormal == newSignal.OffNormal
                                && !oldSignal.PanelAck && newSignal.PanelAck)
                            {
                                // (normal, unacked -> normal, acked) or
                                // (alarm, unacked -> alarm, acked)
                                // preserve SignalName if receiving acks sig from Event Server
                                UpdateNonStateFields(oldSignal, newSignal, true);
                                // Panel ack arriving for an unchanged state: the entry is
                                // refreshed and acked, and LastUpdateTime takes the signal's own
                                // time rather than the clock.
                                oldSignal.Marked = false;
                                oldSignal.Unreliable = false;
                                oldSignal.PanelAck = newSignal.PanelAck;
                                if (_ackFollowsPanel)
                                {
                                    oldSignal.LocalAck = newSignal.PanelAck;
                                }
                                oldSignal.LastUpdateTime = newSignal.SignalTime;
                                RaiseSignalUpdate(oldSignal);
                            }
                            else
                            {
                                // Reached when the alarm state changed or the panel ack went from
                                // set to clear; the new signal replaces the entry if off-normal
                                // and removes it if normal.
                                if (newSignal.ObjectTypeId == ObjectTypeId.Unknown)
                                {
                                    // some alarm priority signals (ex Device Trouble) that should have
                                    // types are not getting them set in FDPanelSignalSet.Add, so
                                    // ObjectTypeId keeps getting set to None when the signal is added
                                    // here. Check for type None, and if so, re-use the previously
                                    // stored type.
                                    newSignal.ObjectTypeId = oldSignal.ObjectTypeId;
                                }
                                //update signal state
                                if (newSignal.OffNormal)
                                    _signalSet[newSignal.Key] = newSignal.ShallowCopy();
                                else
                                    _signalSet.Remove(newSignal.Key);
                                // The removal case is still raised as an update, not a delete, so
                                // listeners see the return to normal.
                                RaiseSignalUpdate(newSignal);
                            }
                        }
                    }
                }


                // Runs after every branch, the unstored path included; a not-operational signal
                // that is off-normal flags the other stored signals at and below its URI as
                // unreliable, and the nested call re-enters _lock, which Monitor allows on the
                // same thread.
                if (newSignal.OffNormal && newSignal.SignalTypeId == SignalTypeId.DeviceNotOperational)
                {
                    // DeviceTrouble we want to stay forever till acked
                    SetUnreliable(newSignal.Uri);
                }
            }
        }

        // used for local acks
        public void LocalAck(string uri, SignalTypeId signalType, string signalId)
        {
            lock (_lock)
            {
                // An unknown key, or an entry that is already locally acked, produces no change
                // and no notification.
                if (_signalSet.ContainsKey(Signal.CreateKey(uri, signalType, signalId)))
                {
                    Signal s = _signalSet[Signal.CreateKey(uri, signalType, signalId)];
                    if (!s.LocalAck)
                    {
                        s.LastUpdateTime = DateTime.Now;
                        s.LocalAck = true;

                        // BacnetAlert entries leave the table on ack and are announced as deletes,
                        // with the copy taken before removal; other types stay and are announced
                        // as updates.
                        if (IsDeleteOnAck(s))
                        {
                            RaiseSignalDelete(s);
                            _signalSet.Remove(s.Key);
                        }
                        else
                        {
                            RaiseSignalUpdate(s);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sets flags for a later Sweep; no notification is raised.
        /// </summary>
        public void Mark(string uri, bool includeChildren = true)
        {
            lock (_lock)
            {
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    if (Compare(pair.Value, uri, includeChildren))
                    {
                        pair.Value.Marked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the mark on every key that the other set also holds; the other set's keys are
        /// copied under its own lock first.
        /// </summary>
        public void UnMark(MasterSignalSet other)
        {
            List<string> otherKeys;
            // The other set's keys are copied and its lock released before this set's lock is
            // taken, so the two locks are never held together and two sets unmarking each other
            // can't block on one another.
            lock (other._lock)
            {
                otherKeys = new List<string>(other._signalSet.Keys);
            }
            lock (_lock)
            {
                foreach (string key in otherKeys)
                {
                    if (_signalSet.ContainsKey(key))
                    {
                        _signalSet[key].Marked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes entries that were marked and not refreshed since; for example, after Mark("a"),
        /// an Add with unchanged state for a signal at "a/x" clears its flag, so Sweep("a") keeps
        /// that entry and drops the others still flagged.
        /// </summary>
        public void Sweep(string uri, bool includeChildren = true)
        {
            lock (_lock)
            {
                // Keys are gathered first and removed after the loop, because removing from a
                // Dictionary while enumerating it throws.
                List<String> keysToDelete = new List<string>();
                foreach (var pair in _signalSet)
                {
                    if (pair.Value.Marked &&
                        Compare(pair.Value, uri, includeChildren))
                    {
                        pair.Value.LastUpdateTime = DateTime.Now;
                        RaiseSignalDelete(pair.Value);
                        keysToDelete.Add(pair.Key);
                    }
                }
                foreach (String key in keysToDelete)
                {
                    _signalSet.Remove(key);
                }
            }
        }

        public void SetUnreliable(string uri, bool includeChildren = true)
        {
            lock (_lock)
            {
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    // Only the device trouble signal at this exact URI is skipped; such signals at
                    // child URIs are still made unreliable.
                    if (pair.Value.SignalTypeId == SignalTypeId.DeviceNotOperational && pair.Value.Uri == uri)
                    {
                        // don't make the device trouble signal of this uri itself unreliable
                        continue;
                    }
                    if (Compare(pair.Value, uri, includeChildren))
                    {
                        // The update is raised only on the transition, but the mark is cleared on
                        // every match, so a later Sweep spares these entries.
                        if (!pair.Value.Unreliable)
                        {
                            pair.Value.Unreliable = true;
                            pair.Value.LastUpdateTime = DateTime.Now;
                            RaiseSignalUpdate(pair.Value);
                        }
                        pair.Value.Marked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Children are excluded by default here, unlike Mark, Sweep and SetUnreliable.
        /// </summary>
        public void SetNormal(string uri, bool includeChildren = false)
        {
            lock (_lock)
            {
                // One timestamp is shared by every entry reset in this call.
                DateTime now = DateTime.Now;
                List<string> removeKeys = new List<string>();
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    // remove if offnormal matches
                    if (pair.Value.OffNormal &&
                        Compare(pair.Value, uri, includeChildren))
                    {
                        pair.Value.OffNormal = false;
                        pair.Value.SignalTime = now;
                        pair.Value.LastUpdateTime = now;
                        // Entries are announced as normal updates and then dropped, whereas the
                        // Clear overloads announce deletes.
                        RaiseSignalUpdate(pair.Value);
                        removeKeys.Add(pair.Key);
                    }
                }
                foreach (string key in removeKeys)
                {
                    _signalSet.Remove(key);
                }
            }
        }

        public void Clear(string uri, SignalTypeId signalType, string signalId)
        {
            lock (_lock)
            {
                // A null or empty signalId widens the match to every id with this exact URI and
                // type; child URIs are never included here.
                if (String.IsNullOrEmpty(signalId))
                {
                    List<String> keysToDelete = new List<string>();
                    foreach (KeyValuePair<string, Signal> pair in _signalSet)
                    {
                        // remove if channel and type match
                        if (pair.Value.Uri == uri
                            && pair.Value.SignalTypeId == signalType)
                        {
                            pair.Value.LastUpdateTime = DateTime.Now;
                            RaiseSignalDelete(pair.Value);
                            keysToDelete.Add(pair.Key);
                        }
                    }
                    foreach (String key in keysToDelete)
                    {
                        _signalSet.Remove(key);
                    }
                }
                else
                {
                    var key = Signal.CreateKey(uri, signalType, signalId);
                    if (_signalSet.ContainsKey(key))
                    {
                        var sig = _signalSet[key];
                        sig.LastUpdateTime = DateTime.Now;
                        RaiseSignalDelete(sig);
                        _signalSet.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every matching entry whatever its state or ack, raising a delete for each.
        /// </summary>
        public void Clear(string uri, bool includeChildren = false)
        {
            lock (_lock)
            {
                List<String> keysToDelete = new List<string>();
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    // remove all matching
                    if (Compare(pair.Value, uri, includeChildren))
                    {
                        pair.Value.LastUpdateTime = DateTime.Now;
                        RaiseSignalDelete(pair.Value);
                        keysToDelete.Add(pair.Key);
                    }
                }
                foreach (String key in keysToDelete)
                {
                    _signalSet.Remove(key);
                }
            }
        }

        /// <summary>
        /// Re-announces matching entries as they stand, without changing them or their
        /// LastUpdateTime.
        /// </summary>
        public void Reload(string uri, bool includeChildren = true)
        {
            lock (_lock)
            {
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    if (Compare(pair.Value, uri, includeChildren))
                    {
                        RaiseSignalUpdate(pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, and adds the stored objects themselves
        /// rather than copies.
        /// </summary>
        public void ToList(List<Signal> list, string uri, bool includeChildren = true)
        {
            lock (_lock)
            {
                foreach (KeyValuePair<string, Signal> pair in _signalSet)
                {
                    if (Compare(pair.Value, uri, includeChildren))
                    {
                        //this is only called from FDSiteSignalSet which creates
                        //copies of the passed in Signal anyway
                        list.Add(pair.Value);
                    }
                }
            }
        }

        public int Count()
        {
            lock (_lock)
            {
                return _signalSet.Count;
            }
        }

        public bool Empty()
        {
            lock (_lock)
            {
                return (_signalSet.Count == 0);
            }
        }

        /// <summary>
        /// Listeners get a shallow copy, so assigning its fields doesn't touch the stored entry;
        /// every caller holds _lock, so handlers run inside it.
        /// </summary>
        private void RaiseSignalUpdate(Signal s)
        {
            _signalUpdater?.OnSignalUpdate(this, s.ShallowCopy());
        }

        private void RaiseSignalDelete(Signal s)
        {
            _signalUpdater?.OnSignalDelete(this, s.ShallowCopy());
        }

        /// <summary>
        /// Matches the exact URI, or with includeChildren any URI below it: for uri "site/panel",
        /// "site/panel/loop1" matches but "site/panel2" does not, because of the added slash.
        /// </summary>
        private static bool Compare(Signal signal, string uri, bool includeChildren)
        {
            if (signal.Uri == uri)
            {
                return true;
            }
            if (includeChildren && signal.Uri.StartsWith(uri + "/"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The four listed categories are only passed through by Add; any other category is kept in
        /// the table.
        /// </summary>
        private static bool IsSignalStored(Signal signal)
        {
            switch (SignalTypes.Get(signal.SignalTypeId).CategoryId)
            {
                case SignalCategoryId.HistoryOnly:
                case SignalCategoryId.Normal:
                case SignalCategoryId.Info:
                case SignalCategoryId.Silence:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// BacnetAlert is the only type removed on local ack.
        /// </summary>
        private static bool IsDeleteOnAck(Signal signal)
        {
            bool deleteOnAck = false;
            switch (signal.SignalTypeId)
            {
                case SignalTypeId.BacnetAlert:
                    deleteOnAck = true;
                    break;

                default:
                    break;
            }

            return deleteOnAck;
        }

        /// <summary>
        /// Copies identity fields from source to dest and reports whether any differed; an Unknown
        /// object type in source never overwrites dest, and LastUpdateTime is bumped only for a
        /// SignalName change.
        /// </summary>
        private static bool UpdateNonStateFields(Signal dest, Signal source, bool perserveSignalName = false)
        {
            bool changed = false;
            if (source.ObjectTypeId != ObjectTypeId.Unknown && dest.ObjectTypeId != source.ObjectTypeId)
            {
                dest.ObjectTypeId = source.ObjectTypeId;
                changed = true;
            }
            if (dest.ObjectName != source.ObjectName)
            {
                dest.ObjectName = source.ObjectName;
                changed = true;
            }
            if (!perserveSignalName)
            {
                if (dest.SignalName != source.SignalName)
                {
                    dest.SignalName = source.SignalName;
                    dest.LastUpdateTime = DateTime.Now;
                    changed = true;
                }
            }
            return changed;
        }
    }
}
