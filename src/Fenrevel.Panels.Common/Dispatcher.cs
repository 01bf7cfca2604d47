using System;
using System.Threading.Tasks;
using System.Xml;
using Fenrevel.Core.App;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Receives raw bytes from a connection, splits them into XML documents on a background task and
/// routes each root element to the matching handler on the connection.
/// </summary>
internal class Dispatcher : IDisposable
{
    public ILogging Logging { get; set; } = new NoLogging();

    public string RemoteName { get; set; } = string.Empty;
    private readonly IConnection _panel;
    private readonly XmlParser _xmlParser;
    private readonly Task _dispatcherTask;
    private readonly System.Threading.CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Starts at zero and gains one count per Add, so the loop wakes once for each chunk received.
    /// </summary>
    private readonly System.Threading.SemaphoreSlim _semaphore = new(0);

    public Dispatcher(IConnection panel, IApplicationExit exiter)
    {
        _xmlParser = new XmlParser();
        _panel = panel;
        // The loop starts in the constructor, so Add can be called as soon as the object exists.
        _dispatcherTask = Task.Run(Dispatch).WithLoggingAndStop(exiter);
    }

    public void Add(byte[] data)
    {
        // The lock keeps the buffer append and the semaphore release together as one step for
        // callers on different threads.
        lock (_xmlParser)
        {
            _xmlParser.Add(data);
            _semaphore.Release();
        }
    }
    /// <summary>
    /// Each wake drains every complete document now in the buffer. A chunk that holds several
    /// documents is therefore handled in one pass, and later wakes may find nothing to read.
    /// </summary>
    private async Task Dispatch()
    {
        while (!_cancellationTokenSource.IsCancellationRequested)
        {
            try
            {
                await _semaphore.WaitAsync(_cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }

            // Cancellation makes WaitAsync throw, and the exception is swallowed. This check stops
            // the loop from parsing after Dispose.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                continue;
            }
            
            while (true)
            {
                var doc = _xmlParser.DocumentFromBuffer();
                if (doc == null)
                {
                    break;
                }

                // A document with no child nodes is skipped and does not end the drain loop.
                if (doc.ChildNodes == null || doc.ChildNodes.Count <= 0)
                {
                    continue;
                }

                // Only the first child is routed, and it is cast to XmlElement. A document whose
                // first node is not an element throws here.
                var root = (XmlElement)doc.ChildNodes[0];
                Dispatch(root);
            }
        }
    }
    /// <summary>
    /// Logs the message, passes it to Catchall, then calls at most one specific handler chosen by
    /// the element name. Names that are not listed go to Uninterpreted.
    /// </summary>
    public void Dispatch(XmlElement msg)
    {
        // The element is copied into a new document just for logging, so the copy does not change
        // the caller's tree.
        var temp = new XmlDocument();
        temp.AppendChild(temp.ImportNode(msg, true));
        Logging.LogNetwork("From " + RemoteName, temp);
        _panel.Catchall(msg);

        switch (msg.Name)
        {
            case "refreshext":
                _panel.OnRefresh(msg);
                break;

            case "loginext":
                _panel.OnLogin(msg);
                break;

            case "logout":
                _panel.OnLogout(msg);
                break;
            case "remote_start":
                _panel.OnRemote(msg, true);
                break;

            case "remote_end":
                _panel.OnRemote(msg, false);
                break;

            case "version":
                _panel.OnVersion(msg);
                break;
            case "dbversion":
                _panel.OnDBVersion(msg);
                break;

            case "panelstatus":
                _panel.OnPanelStatus(msg);
                break;

            case "csstatus":
                _panel.OnIntellicomStatus(msg);
                break;

            case "keypress":
                _panel.OnKeyPress(msg);
                break;

            case "tftpheader":
                _panel.OnTftpHeader(msg);
                break;

            case "tftpread":
                _panel.OnTftpRead(msg);
                break;

            case "tftpwrite":
                _panel.OnTftpWrite(msg);
                break;

            case "tftpdata":
                _panel.OnTftpData(msg);
                break;

            case "tftpabort":
                _panel.OnTftpAbort(msg);
                break;

            case "tftpdone":
                _panel.OnTftpDone(msg);
                break;

            case "drillext":
                _panel.Drill(msg);
                break;
            
            // Both the extended and the plain name go to the same handler. The same holds for
            // reset below.
            case "silenceext":
            case "silence":
                _panel.Silence(msg);
                break;

            case "resetext":
            case "reset":
                _panel.Reset(msg);
                break;

            // "enable" and "enablezone" share Disable, and the bool tells whether the target is a
            // zone.
            case "enable":
                _panel.Disable(msg, false);
                break;

            case "enablezone":
                _panel.Disable(msg, true);
                break;

            case "activate":
                _panel.Activate(msg);
                break;

            case "ackext":
                _panel.Ack(msg);
                break;

            case "refreshend":
                _panel.OnRefreshEnd(msg);
                break;

            case "cscid":
                _panel.OnCsCid(msg);
                break;

            case "cssia":
                _panel.OnCsSia(msg);
                break;

            case "csbegin":
                _panel.OnCsBegin(msg);
                break;

            case "csend":
                _panel.OnCsEnd(msg);
                break;

            case "event":
                _panel.OnEvent(msg);
                break;

            case "remote":
                _panel.OnRemoteData(msg);
                break;

            case "heartbeat":
                _panel.OnHeartbeat(msg);
                break;

            case "info":
                _panel.OnInfo(msg);
                break;

            case "cmdresponse":
                _panel.OnCmdResponse(msg);
                break;

            case "silenced":
                _panel.OnSilenced(msg);
                break;

            case "resound24hour":
                _panel.OnResound24Hour(msg);
                break;

            case "tftpackeddata":
                _panel.OnTftpAckedData(msg);
                break;

            case "tftpdataack":
                _panel.OnTftpDataAck(msg);
                break;

            case "infointellicom":
                _panel.OnInfoIntellicom(msg);
                break;

            case "overflow":
                _panel.OnOverflow(msg);
                break;

            case "debug_data":
                _panel.OnDebugData(msg);
                break;

            case "encrypt":
                _panel.OnEncrypt(msg);
                break;

            case "encrypted":
                _panel.OnEncrypted(msg);
                break;

            case "key":
                _panel.OnKeyChange(msg);
                break;

            case "smoke_mask":
                _panel.OnSmokeMask(msg);
                break;

            case "sntp":
                _panel.OnSntp(msg);
                break;

            case "walktest":
                _panel.OnWalkTest(msg);
                break;

            case "commission":
                _panel.OnCommission(msg);
                break;

            case "commissiontimer":
                _panel.OnCommissionTimer(msg);
                break;

            default:
                _panel.Uninterpreted(msg);
                break;
        }
    }

    /// <summary>
    /// This stops the dispatch loop but does not wait for it to finish.
    /// </summary>
    public void Dispose()
    {
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
    }
}
