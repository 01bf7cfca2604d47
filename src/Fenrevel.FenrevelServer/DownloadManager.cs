/*
 * Queues cloud blob transfer requests as DownloadData objects and drives them from Service, which
 * is called repeatedly. Add puts work in _inProgress. Service starts waiting transfers, moves
 * ended ones to _finished and sends their response, then drops finished entries after a grace
 * period during which Result can still report them. A cancel that arrives before its request is
 * remembered in _canceled and makes the next matching Add a no-op. Nested locks are always taken
 * in the order _inProgress, _finished, _canceled.
 */
using Fenrevel.Core.App;
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobAckStruct;
using static Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobRequestStruct;

namespace Fenrevel.FenrevelServer;

internal sealed class DownloadManager : IDisposable
{
    /// <summary>
    /// The time in milliseconds a finished transfer stays queryable after its TimeOut starts: 10000
    /// ms, which is ten seconds.
    /// </summary>
    private const int HangaroundTime = 10000;
    /// <summary>
    /// The time a pending cancel mark is kept: 60 × 10 × 1000 = 600000 ms, which is ten minutes.
    /// </summary>
    private const int CancelHangaround = 60 * 10 * 1000;

    private readonly IApplicationExit _exiter;
    private readonly List<DownloadData> _inProgress = new();
    private readonly List<DownloadData> _finished = new();
    /// <summary>
    /// Keyed by destination id; each stopwatch times how long a cancel has waited for its request
    /// to arrive.
    /// </summary>
    private readonly Dictionary<string, Stopwatch> _canceled = new();

    public DownloadManager(IApplicationExit exiter)
    {
        _exiter = exiter;
    }

    public void Dispose()
    {
        lock (_inProgress)
        {
            foreach (var dd in _inProgress)
            {
                dd.Dispose();
            }
            _inProgress.Clear();
        }
        lock (_finished)
        {
            foreach (var dd in _finished)
            {
                dd.Dispose();
            }
            _finished.Clear();
        }
    }

    /// <summary>
    /// A pending cancel for msgDest consumes its mark and drops this request with no response. A
    /// cancel-operation request is answered at once and never queued. Any other request is queued
    /// only when there is no route or the route's DBSignature parses as a uint, and that number
    /// becomes the version sent with every response. The response lambda captures source, addresses
    /// and tid, so DownloadData only has to supply status and bytes.
    /// </summary>
    public void Add(PanelRoute? route, string source, string msgSource, string msgDest, uint tid, string user, string password, BlobRequestTypeEnum requestType, byte[] data, Action<string, string, string, uint, BlobAckStructEnum, byte[], uint> responseFunc, bool toDownload)
    {
        lock (_canceled)
        {
            if (_canceled.ContainsKey(msgDest))
            {
                _canceled.Remove(msgDest);
                return;
            }
        }


        uint version = 0;

        if (requestType == BlobRequestTypeEnum.BRTE_CANCEL_OPERATION)
        {
            BlobAckStructEnum status = BlobAckStructEnum.BASE_SUCCEEDED;
            if (route is not null)
            {
                // The version stays 0 if the signature does not parse. The status becomes failed
                // only when no in-progress transfer uses this route.
                uint.TryParse(route.DBSignature, out version);
                if (!Cancel(route))
                {
                    status = BlobAckStructEnum.BASE_FAILED;
                }
            }
            responseFunc(source, msgSource, msgDest, tid, status, Array.Empty<byte>(), version);
            return;
        }

        if (route == null || uint.TryParse(route.DBSignature, out version))
        {
            // The host name is msgDest without its first character, and TotalBytes starts as the
            // payload length, or 0 for null data.
            var dd = new DownloadData
            {
                Id = msgDest,
                NetBIOSName = msgDest.Substring(1),
                User = user,
                Password = password,
                RequestType = requestType,
                Exiter = _exiter,
                ToDownload = toDownload,
                Route = route,
                Data = data,
                TotalBytes = (uint)(data?.Length ?? 0),
                ResponseFunc = (BlobAckStructEnum s, byte[] d) => responseFunc(source, msgSource, msgDest, tid, s, d, version)
            };
            lock (_inProgress)
            {
                _inProgress.Add(dd);
            }
        }
    }

    /// <summary>
    /// Cancels the first in-progress transfer whose Route equals this one by == and returns whether
    /// such a transfer was found.
    /// </summary>
    public bool Cancel(PanelRoute route)
    {
        DownloadData? dd = null;
        lock (_inProgress)
        {
            foreach (var d in _inProgress)
            {
                if (d.Route == route)
                {
                    dd = d;
                    break;
                }
            }
            if (dd != null)
            {
                dd.Cancel();
                return true;
            }
            return false;
        }
    }

    // cloud is checking on a specific request with the client.
    public void Result(string source, string msgSource, string msgDest, uint tid, Action<string, string, string, uint, BlobAckStructEnum, uint, uint> ackFunc)
    {
        lock (_inProgress)
        {
            lock (_finished)
            {
                // Both locks are held, so an entry cannot move between the lists during the
                // search. In-progress entries are checked first, then finished ones still in their
                // grace period, and an unknown id is answered with BASE_WAITING and zero byte
                // counts.
                DownloadData? dd = Find(msgDest);
                if (dd is not null)
                {
                    SendAck(source, msgSource, msgDest, tid, ackFunc, dd);
                }
                else
                {
                    ackFunc(source, msgSource, msgDest, tid, BlobAckStructEnum.BASE_WAITING, 0, 0);
                }
            }
        }
    }

    public void CancelRequest(string source, string msgSource, string msgDest, uint tid, Action<string, string, string, uint, BlobAckStructEnum, uint, uint> ackFunc)
    {
        lock (_inProgress)
        {
            lock (_finished)
            {
                DownloadData? dd = null;
                // Only in-progress entries can be cancelled here.
                foreach (var d in _inProgress)
                {
                    if (d.Id == msgDest)
                    {
                        dd = d;
                        break;
                    }
                }
                if (dd is not null)
                {
                    dd.CancelRequest();
                    SendAck(source, msgSource, msgDest, tid, ackFunc, dd);
                }
                else
                {
                    // not in the inProgress list, but could cancel later..
                    lock (_canceled)
                    {
                        // Records or restarts the mark so that the next Add for this id is
                        // discarded.
                        _canceled[msgDest] = new Stopwatch();
                        _canceled[msgDest].Start();
                    }
                    ackFunc(source, msgSource, msgDest, tid, BlobAckStructEnum.BASE_WAITING, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Progress callback from the transfer tasks. Byte counts change only for BASE_INPROGRESS, so a
    /// final status keeps the last counts reported.
    /// </summary>
    public void OnStatus(DownloadData dd, BlobAckStructEnum status, uint currentBytes, uint totalBytes)
    {
        lock (_inProgress)
        {
            dd.Status = status;
            if (dd.Status == BlobAckStructEnum.BASE_INPROGRESS)
            {
                dd.TotalBytes = totalBytes;
                dd.CurrentBytes = currentBytes;
            }
        }
    }

    /// <summary>
    /// Each call moves queued transfers forward by one step.
    /// </summary>
    public void Service()
    {
        lock (_inProgress)
        {
            if (_inProgress.Count > 0)
            {
                var removals = new List<DownloadData>();
                foreach (var dd in _inProgress)
                {
                    switch (dd.Status)
                    {
                        case BlobAckStructEnum.BASE_WAITING:
                            // Forcing BASE_INPROGRESS after Download returns stops the entry from
                            // being started again on the next pass.
                            dd.Download(OnStatus);
                            dd.Status = BlobAckStructEnum.BASE_INPROGRESS;
                            break;

                        case BlobAckStructEnum.BASE_SUCCEEDED:
                        case BlobAckStructEnum.BASE_PANEL_NOT_ENABLED:
                        case BlobAckStructEnum.BASE_UNKNOWN:
                        case BlobAckStructEnum.BASE_FAILED:
                            lock (_finished)
                            {
                                _finished.Add(dd);
                            }
                            removals.Add(dd);
                            // Uploads reply with the received bytes, or a single zero byte when
                            // none were kept, and with no bytes at all after failure or
                            // cancellation. Downloads always reply with a single zero byte.
                            if (!dd.ToDownload)
                            {
                                var tmp = dd.UploadResult() ?? new byte[] { 0 };
                                var tmp2 = (dd.Status == BlobAckStructEnum.BASE_FAILED || dd.Status == BlobAckStructEnum.BASE_UNKNOWN) ? Array.Empty<byte>() : tmp;
                                dd.ResponseFunc(dd.Status, tmp2);
                            }
                            else
                            {
                                dd.ResponseFunc(dd.Status, new byte[] { 0 });
                            }
                            // Starts the grace period measured against HangaroundTime.
                            dd.TimeOut.Start();
                            break;
                    }
                }
                // Entries are removed after the loop because a List cannot be changed while it is
                // being enumerated.
                foreach (var dd in removals)
                {
                    _inProgress.Remove(dd);
                }
            }
        }
        lock (_finished)
        {
            if (_finished.Count > 0)
            {
                // Only the oldest finished entry is checked, and at most one is removed per call;
                // entries are appended in the order they finish.
                if (_finished.First().TimeOut.ElapsedMilliseconds >= HangaroundTime)
                {
                    _finished.First().Dispose();
                    _finished.RemoveAt(0);
                }
            }
        }
        lock (_canceled)
        {
            foreach (var t in _canceled)
            {
                // The break after one removal is required, because removing from a Dictionary
                // during enumeration would make the next step throw. Expired marks are therefore
                // cleared one per call.
                if (t.Value.ElapsedMilliseconds >= CancelHangaround)
                {
                    _canceled.Remove(t.Key);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Callers must hold both list locks.
    /// </summary>
    private DownloadData? Find(string id)
    {
        foreach (var dd in _inProgress)
        {
            if (dd.Id == id)
            {
                return dd;
            }
        }
        foreach (var dd in _finished)
        {
            if (dd.Id == id)
            {
                return dd;
            }
        }
        return null;
    }

    /// <summary>
    /// Passes TotalBytes before CurrentBytes, in the slot order that ackFunc expects.
    /// </summary>
    private static void SendAck(string source, string msgSource, string msgDest, uint tid, Action<string, string, string, uint, BlobAckStructEnum, uint, uint> ackFunc, DownloadData dd)
    {
        ackFunc(source, msgSource, msgDest, tid, dd.Status, dd.TotalBytes, dd.CurrentBytes);
    }
}
