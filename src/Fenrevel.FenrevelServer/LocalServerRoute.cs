/*
 * Acts as the router's local server endpoint. It answers protocol messages addressed to the server
 * itself (version, configuration, object list, information, maintenance and the restart command)
 * and relays panel signal, information and command-response traffic up to a cloud client. Requests
 * arriving from the cloud through the ICloudClient callbacks become protocol commands routed to
 * panels. A transaction table maps each local tid back to the cloud's source and tid until an
 * answer arrives or the entry ages out. Open starts two worker threads: one drives the download
 * manager, and the other runs a 100 ms service loop for TFTP, panel routes, queued broadcasts, a
 * delayed cloud start and trouble signals. ApplyCallback, registered on the configuration,
 * rebuilds routes from the routing configuration and restarts the cloud client.
 */
namespace Fenrevel.FenrevelServer;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.Core.Extensions;
using Fenrevel.Core.Logging;
using RennoVex.Network;
using RennoVex.Network.FenrevelProtocol;
using RennoVex.CloudConnector;
using RennoVex.Protocols.Runtime;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Common.Tftp;
using Fenrevel.Panels.Configuration;
using RennoVex.StaticTypes;
using RennoVex.Util;
using CloudProtocolPoco = RennoVex.CloudConnector.CloudProtocol;
using Logger = Fenrevel.Core.Logging.Logger;

/// <summary>
/// Local server route
/// </summary>
internal sealed class LocalServerRoute : Route, ICloudClient
{
    /// <summary>
    /// Taken by MessageHandler, the service loop, the trouble setters and the cloud accessors. The
    /// trouble setters and SendLocalSignal run inside Service while it already holds this lock,
    /// which works because Monitor locks in C# are reentrant.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Delay between ApplyCallback restarting the startup stopwatch and Service creating the cloud
    /// client. The client is created once the elapsed time passes 30000 ms.
    /// </summary>
    private const int CloudStartupTimeout = 30000; // milliseconds
    private const int CloudLogLength = 1000000;
    private const string CloudLogPrefix = "Cloud";

    private const string LogPath = "Logs";
    /// <summary>
    /// Appended to a panel URI to form the cloud property key that holds that panel's last known
    /// blob hash, so "/P1" is stored under "/P1_db_hash". CloudOnOnline uses the suffix to tell
    /// hash keys from panel keys.
    /// </summary>
    private const string CloudHashSuffix = "_db_hash";

    /// <summary>
    /// Minimum gap between queued broadcast updates. Service sends at most one queued route each
    /// time more than 5000 ms have elapsed on _broadcastTimer.
    /// </summary>
    private const int BroadcastTimeout = 5000; // ms

    private readonly DownloadManager _downloadManager;

    /// <summary>
    /// Panel routes keyed by URI prefix. ApplyCallback replaces the whole dictionary instead of
    /// editing it, so the service loop and cloud callbacks always enumerate one complete instance.
    /// </summary>
    private Dictionary<string, PanelRoute> _panelRoutes = new();
    /// <summary>
    /// Restarted by ApplyCallback only when cloud credentials are configured. Service stops it and
    /// creates the cloud client once it passes CloudStartupTimeout.
    /// </summary>
    private readonly Stopwatch _cloudStartupTimer = new();

    private readonly ILogging _logging;
    private readonly ILogger _cloudLog;
    private readonly DBVersionStore _versionStore;
    /// <summary>
    /// Local signals that are currently off-normal, keyed by LocalSignal.BuildKey. The presence of
    /// an entry is the off-normal state. SendInternalSignals replays these entries to new routing
    /// targets.
    /// </summary>
    private readonly ConcurrentDictionary<string, LocalSignal> _localSignals = new();
    /// <summary>
    /// Maps the tid of a request this route sent toward a panel to the cloud's original source and
    /// tid. This lets an Information or CommandResponse answer be reported back to the cloud. An
    /// entry is removed when its answer arrives, after the CloudTransaction timeout, or all at once
    /// when no cloud client exists.
    /// </summary>
    private readonly Dictionary<uint, CloudTransaction> _cloudTransactions = new();
    private readonly ProductTypeId _productType;
    private readonly bool _allowClients;
    private readonly bool _ipaSupport;
    /// <summary>
    /// Runs while the broadcast queue is being drained. Service stops it when a pass finds the
    /// queue empty, and QueueBroadcast starts it again.
    /// </summary>
    private readonly Stopwatch _broadcastTimer = new();
    /// <summary>
    /// Panel routes waiting for SendBroadcastUpdate. Duplicates are not merged, so a route queued
    /// twice is sent twice, five seconds apart.
    /// </summary>
    private readonly ConcurrentQueue<PanelRoute> _broadcastRoutesQueue = new();
    private readonly DeviceConfiguration _config;

    /// <summary>
    /// Passed to each new cloud client. An existing client only learns whether the level is nonzero
    /// (see the CloudFeatureLevel setter).
    /// </summary>
    private uint _cloudFeatureLevel;
    /// <summary>
    /// Count of Afc50-range entries in the last applied routing configuration, both new and
    /// existing routes.
    /// </summary>
    private int _panelCount;
    private CloudClient _cloudClient;

    /// <summary>
    /// Set to null by AbortTftp. The service loop and FormatConfigurationInformation use
    /// null-conditional calls, so a null sequencer is simply skipped.
    /// </summary>
    private TftpSequencer _tftpSequencer = new();

    private bool _running;
    private Thread _downloadManagerThread;
    private Thread _serviceThread;

    /// <summary>
    /// Last value passed to the setter. An empty string means there is no configuration trouble.
    /// </summary>
    private string _cloudConfigurationTrouble = string.Empty;
    /// <summary>
    /// Cloud configuration error
    /// </summary>
    public string CloudConfigurationTrouble
    {
        get => _cloudConfigurationTrouble;
        set
        {
            lock (_lock)
            {
                // A signal goes out only when the text changes. Non-empty text sends the signal
                // off-normal with the text as its name, and an empty string returns it to normal.
                // Assigning the same value on every Service pass therefore sends nothing.
                if (_cloudConfigurationTrouble != value)
                {
                    // Set signal
                    _cloudConfigurationTrouble = value;
                    SendLocalSignal(SignalTypeId.IntelliViewConfigurationTrouble, string.Empty,
                                    _cloudConfigurationTrouble, !string.IsNullOrEmpty(_cloudConfigurationTrouble));
                }
            }
        }
    }

    private string _cloudConnectionTrouble = string.Empty;
    /// <summary>
    /// Cloud connection error
    /// </summary>
    public string CloudConnectionTrouble
    {
        get => _cloudConnectionTrouble;
        set
        {
            lock (_lock)
            {
                // Uses the same change-only rule as CloudConfigurationTrouble, but under the
                // connection trouble signal type. Service refreshes it from the cloud client on
                // every pass.
                if (_cloudConnectionTrouble != value)
                {
                    // Set signal
                    _cloudConnectionTrouble = value;
                    SendLocalSignal(SignalTypeId.IntelliViewConnectionTrouble, string.Empty,
                                    _cloudConnectionTrouble, !string.IsNullOrEmpty(_cloudConnectionTrouble));
                }
            }
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public LocalServerRoute(ProductTypeId productType, DBVersionStore versionStore, DeviceConfiguration config, Router router,
                            IApplicationExit exiter, string uri, ILogging logging, bool allowClients, uint cloudFeatureLevel, bool IpaSupport)
        : base(ProductTypes.Get(productType).ToObjectType().TypeId, string.Empty, router, exiter, uri)
    {
        _downloadManager = new(exiter);
        _productType = productType;
        _versionStore = versionStore;
        _config = config;
        _logging = logging;
        _allowClients = allowClients;
        _cloudFeatureLevel = cloudFeatureLevel;
        _ipaSupport = IpaSupport;

        // Init cloud log
        var logPath = Path.Combine(ProductTypes.Get(productType).DataPath, LogPath);
        // Cloud traffic goes to its own rolling log in the product data path's "Logs" folder,
        // separate from the logging passed to panel routes.
        _cloudLog = new Logger(new RollingLogWriter(CloudLogLength, logPath, CloudLogPrefix));

        // Register callback
        config.ApplyCallback = ApplyCallback;
    }

    public bool HasIpaSupport => _ipaSupport;

    public override bool IsLocalRoute => true;
    public override bool Deleteable => false;

    public TftpSequencer TftpSequencer => _tftpSequencer;
    public int PanelCount => _panelCount;

    /// <summary>
    /// Becomes true only through AbortTftp. Nothing in this class assigns a new sequencer
    /// afterwards.
    /// </summary>
    public bool IsTftpAborted => _tftpSequencer == null;

    public Action<string, string> OnDescriptionLoaded { get; set; }

    /// <summary>
    /// Drops the sequencer rather than stopping it. Callers that use ?. then stop servicing it, and
    /// TftpSequencer returns null.
    /// </summary>
    public void AbortTftp()
    {
        _tftpSequencer = null;
    }

    protected override void Dispose(bool isDisposing)
    {
        if (isDisposing)
        {
            _downloadManager?.Dispose();
            _cloudLog?.Dispose();
            _cloudClient?.Dispose();
            _cloudLog.Dispose();
        }

        base.Dispose(isDisposing);
    }

    /// <summary>
    /// Open
    /// </summary>
    public override bool Open()
    {
        // The base result is ignored. Open always reports true.
        base.Open();

        // Must be set before the threads start, or their while loops would exit at once.
        _running = true;
        // A thread is only created while its field is null, so a second Open does not start a
        // second pair. Close clears the fields so that a later Open creates new threads.
        if (_downloadManagerThread == null)
        {
            _downloadManagerThread = new(DownloadManagerThread);
            _downloadManagerThread.Start();
        }

        if (_serviceThread == null)
        {
            _serviceThread = new(ServiceThread);
            _serviceThread.Start();
        }

        return true;
    }

    /// <summary>
    /// Close
    /// </summary>
    public override bool Close()
    {
        // Clearing _running lets both loops end after their current pass. The threads are not
        // joined, so a Service pass may still be running when base.Close executes.
        _running = false;
        _serviceThread = null;
        _downloadManagerThread = null;

        return base.Close();
    }

    /// <summary>
    /// Set Link name
    /// </summary>
    public void SetLinkName(string name)
    {
        // Only an existing client is renamed. A client created later in Service takes Name at
        // construction.
        if (_cloudClient != null)
        {
            _cloudLog.Info($"Setting Link name to {name}");
#pragma warning disable CA1416
            _cloudClient.Name = name;
#pragma warning restore CA1416
        }
    }

    /// <summary>
    /// Message handler
    /// </summary>
    protected override void MessageHandler(ProtocolBuffer message)
    {
        // The whole dispatch runs under _lock, so it is serialized with Service, which also reads
        // and expires _cloudTransactions under the same lock.
        lock (_lock)
        {
            var buffer = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(message);
            // A buffer that fails to parse is answered with RT_INVALID_PROTOCOL through the router
            // instead of being dispatched.
            if (buffer.Success())
            {
                var data = buffer.Message;
                switch (data.MessageType)
                {
                    case MessageTypes.Heartbeat:
                        // Do nothing
                        break;
                    case MessageTypes.ServerConfigurationResponse:
                    case MessageTypes.MaintenanceResponse:
                        // Do nothing
                        break;

                    case MessageTypes.Signal:
                        if (_cloudClient != null)
                        {
                            var sig = data.Signal;

                            // Signals raised by reader router objects are not forwarded to the
                            // cloud.
                            if (sig.ObjectType == (uint)ObjectTypeId.objReadersObjectRouter) break;

                            // CloudUri strips this route's own URI prefix, so the cloud receives
                            // paths relative to the local server.
                            var source = CloudUri(buffer);
                            _cloudLog.Info($"Signal: Source: {source}, SignalType: {sig.SignalType}, Offnormal: {sig.OffNormal}");
                            // The protocol carries OffNormal, PanelAck and InWalkTest as integers.
                            // Each one is turned into a bool with != 0.
                            _cloudClient.SendSignal(source, sig.ObjectType,
                                                    sig.ObjectName, sig.SignalType,
                                                    sig.SignalId, sig.SignalName,
                                                    sig.SignalTime, sig.OffNormal != 0,
                                                    sig.PanelAck != 0, sig.InWalkTest != 0);
                        }
                        break;

                    case MessageTypes.SignalClear:
                        if (_cloudClient != null)
                        {
                            var source = CloudUri(buffer);
                            _cloudLog.Info($"SignalClear: Source: {source}");
                            _cloudClient.SendSignalClear(source,
                                                         data.SignalClear.Scope == SignalClearStruct.SignalClearScopeEnum.SCS_CASCADE,
                                                         data.SignalClear.SignalType, data.SignalClear.SignalId);
                        }
                        break;

                    case MessageTypes.SignalSetNormal:
                        if (_cloudClient != null)
                        {
                            var source = CloudUri(buffer);
                            _cloudLog.Info($"SignalNormal: Source: {source}");
                            _cloudClient.SendSignalSetNormal(source,
                                                             data.SignalSetNormal.Scope == SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_CASCADE);
                        }
                        break;

                    case MessageTypes.SignalResponse:
                        if (_cloudClient != null)
                        {
                            var sigcurrentstatusrsp = data.SignalResponse;
                            // A current-status report is bracketed by start and stop markers, and
                            // both are forwarded. Any other response code is ignored.
                            switch (sigcurrentstatusrsp.ResponseCode)
                            {
                                case SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_START:

                                    var source = CloudUri(buffer);
                                    var cascade = sigcurrentstatusrsp.Scope == SignalResponseStruct.SignalResponseScopeEnum.SRS_CASCADE;

                                    _cloudLog.Info($"SignalCurrentStatusStart: Source: {source}, Cascade: {cascade}");
                                    _cloudClient.SendSignalCurrentStatusStart(source, cascade);
                                    break;
                                case SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_STOP:
                                    var en = CloudUri(buffer);
                                    _cloudLog.Info($"SignalCurrentStatusEnd: Source: {en}");
                                    _cloudClient.SendSignalCurrentStatusEnd(en);
                                    break;
                            }
                        }
                        break;

                    case MessageTypes.VersionRequest:
                        // The helper rewrites the incoming buffer into the response in place, and
                        // SendBack returns that buffer to the sender.
                        RetrieveVersionInformation(data, message);
                        SendBack(message, Router.UIPriority);
                        break;

                    case MessageTypes.ServerConfigurationRequest:
                        RetrieveConfigurationInformation(data, message);
                        SendBack(message, Router.UIPriority);
                        break;

                    case MessageTypes.ServerConfiguration:
                        FormatConfigurationInformation(data, message);
                        SendBack(message, Router.UIPriority);
                        // After the new configuration is applied and answered, the router refresh
                        // runs on a pool thread instead of inside _lock. Its task is handed to
                        // TaskExceptionLogger together with Exiter.
                        TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () => await RouterInstance.Refresh(true)), Exiter);
                        break;

                    case MessageTypes.Command:
                        // Only the admin restart command is accepted, and this branch only sends
                        // the RT_OK acknowledgement back. Every other command is an unprocessed
                        // message type here.
                        if (data.Command.MessageType == AdminStruct.MessageEnum &&
                            data.Command.Admin.Command == AdminStruct.AdminCommandEnum.AC_RESTART)
                        {
                            // send ACK
                            new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.CommandResponse, message, data)
                            {
                                Message = { CommandResponse = { ResponseType = CommandResponseStruct.ResponseTypeEnum.RT_OK } }
                            }.Close(ref message);
                            SendBack(message, Router.UIPriority);
                        }
                        else
                        {
                            RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                        }
                        break;

                    case MessageTypes.ObjectList:
                        // Only the request subtype is answered from the router's route list. Any
                        // other object list subtype is answered with DER_INVALIDURI.
                        if (data.ObjectList.MessageType == ObjectListRequestStruct.MessageEnum)
                        {
                            RouterInstance.GetRouteObjectList(message, data);
                            SendBack(message, Router.UIPriority);
                        }
                        else
                        {
                            var respond = new TransmitBuffer<ProtocolMessage, RoutingInfo>(
                                MessageTypes.ObjectList, message, data);
                            respond.Message.ObjectList.MessageType = ObjectListErrorStruct.MessageEnum;
                            respond.Message.ObjectList.Error.Error = ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_INVALIDURI;
                            respond.Close(ref message);
                            SendBack(message, Router.UIPriority);
                        }
                        break;

                    case MessageTypes.RequestInformation:
                        // An empty destination means the request is for the server itself. A
                        // deeper destination under this route names no object here, so it gets
                        // IER_INVALIDURI.
                        if (string.IsNullOrEmpty(buffer.RoutingInfo().Dest))
                        {
                            // Local object information
                            var respond = new TransmitBuffer<ProtocolMessage, RoutingInfo>(
                                MessageTypes.Information, message, data);
                            respond.Message.Information.MessageType = InformationFenrevelServerStruct.MessageEnum;
                            respond.Message.Information.Type = (uint)Type;
                            respond.Message.Information.Name = Name;
                            respond.Message.Information.FenrevelServer.ComputerName = Licensing.Cryptography.LocalMachine.Name();

                            // Append all ipv4 addresses
                            StringBuilder iplist = null;
                            foreach (var addr in IPUtilities.GetLocalV4Addresses())
                            {
                                if (iplist == null)
                                {
                                    iplist = new();
                                }
                                else
                                {
                                    iplist.Append(", ");
                                }
                                iplist.Append(addr.ToString());
                            }

                            if (iplist != null) respond.Message.Information.FenrevelServer.IPAddressList = iplist.ToString();

                            respond.Message.Information.FenrevelServer.CloudAlternateHostname = string.Empty;
                            respond.Message.Information.FenrevelServer.Version = VersionInfo.Get();

                            respond.Close(ref message);
                        }
                        else
                        {
                            // Unsupported request
                            var respond = new TransmitBuffer<ProtocolMessage, RoutingInfo>(
                                MessageTypes.Information, message, data);
                            respond.Message.Information.MessageType = InformationErrorStruct.MessageEnum;
                            respond.Message.Information.Error.Error = InformationErrorStruct.InformationErrorResponseEnum.IER_INVALIDURI;

                            respond.Close(ref message);
                        }
                        SendBack(message, Router.UIPriority);
                        break;

                    case MessageTypes.Information:
                        // This handles answers to requests sent by InformationRequest, matched by
                        // tid. An answer with no pending transaction, for example one that arrives
                        // after the ten-second expiry, is dropped. Success is reported unless the
                        // answer is the error subtype.
                        if (_cloudClient != null && data.Information.Type != (uint)ObjectTypeId.objReadersObjectRouter)
                        {
                            var info = new InformationPropertyData();
                            Convert.RennoVexInfoCloudInfoConvert(buffer, info);
                            if (_cloudTransactions.ContainsKey(data.Tid))
                            {
                                var source = CloudUri(buffer);
                                _cloudLog.Info($"SendInformationResponse for {source}");
                                var trans = _cloudTransactions[data.Tid];
                                _cloudClient.SendInformationResponse(trans.Source, trans.Tid, source,
                                    (data.Information.MessageType != InformationErrorStruct.MessageEnum), data.Information.Type,
                                    data.Information.Name, info);
                                _cloudTransactions.Remove(data.Tid);
                            }
                        }
                        break;

                    case MessageTypes.MultipleInformation:
                        if (_cloudClient != null)
                        {
                            var dataOk = true;
                            var info = new List<InformationData>();
                            var baseUri = CloudUri(buffer);
                            // Each object's URI prefix must start with the sender's cloud URI,
                            // compared case-insensitively. The remainder becomes the reported
                            // path: with base "/P1", "/P1/Z3" gives "/Z3", and "/P1" itself gives
                            // "" and then "/". A single mismatch drops the whole response.
                            var objectsLength = data.MultipleInformation.Objects.ObjectListInfoLength();
                            for (var i = 0; i < objectsLength; i++)
                            {
                                var item = data.MultipleInformation.Objects.ObjectListInfo(i);
                                if (item.UriPrefix.StartsWith(baseUri, true, System.Globalization.CultureInfo.InvariantCulture))
                                {
                                    var uri = item.UriPrefix.Substring(baseUri.Length);
                                    if (uri.Length == 0) uri = "/";
                                    info.Add(new InformationData(uri, item.Type, item.Name));
                                }
                                else
                                {
                                    _cloudLog.Error("SendMultiInformationResponse aborted because panel serial number does not match the configured serial number");
                                    dataOk = false;
                                    break;
                                }
                            }

                            if (dataOk)
                            {
                                var source = CloudUri(buffer);
                                _cloudLog.Info($"SendMultiInformationResponse for {source}");
                                _cloudClient.SendInformationResponse(source, info);
                            }
                        }

                        break;

                    case MessageTypes.CommandResponse:
                        if (_cloudClient != null)
                        {
                            // The cloud sees the command result under its own source and tid,
                            // taken from the transaction, and the transaction is then removed.
                            if (_cloudTransactions.ContainsKey(data.Tid))
                            {
                                var trans = _cloudTransactions[data.Tid];
                                var source = CloudUri(buffer);
                                var success = data.CommandResponse.ResponseType == CommandResponseStruct.ResponseTypeEnum.RT_OK;
                                _cloudLog.Info($"SendCommandResponse for {source}, tid: {trans.Tid}, success: {success}");
                                _cloudClient.SendCommandResponse(trans.Source, trans.Tid, source, success);
                                _cloudTransactions.Remove(data.Tid);
                            }
                        }

                        break;

                    case MessageTypes.MaintenanceRequest:
                        var type = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_FAILED;
                        // Only MT_REMOVE_PASSIVE is supported. It removes the route from the
                        // stored configuration and schedules the live route for deletion, and
                        // every other request type is answered MR_FAILED.
                        if (data.MaintenanceRequest.RequestType == MaintenanceRequestStruct.MaintenanceRequestTypeEnum.MT_REMOVE_PASSIVE)
                        {
                            _config.RemovePassiveRoute(data.MaintenanceRequest.UriPrefix);
                            RouterInstance.AddRouteToDelete(data.MaintenanceRequest.UriPrefix);
                            type = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_OK;
                        }

                        new TransmitBuffer<ProtocolMessage, RoutingInfo>(
                            MessageTypes.MaintenanceResponse, message, data)
                        {
                            Message = { MaintenanceResponse = { ResponseType = type } }
                        }.Close(ref message);
                        SendBack(message, Router.UIPriority);

                        break;

                    default:
                        RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                        break;
                }
            }
            else
            {
                RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_INVALID_PROTOCOL);
            }
        }
    }

    /// <summary>
    /// Returns the SHA-256 of the serialized blob as 64 uppercase hex characters. BitConverter
    /// writes pairs like "AB-CD", and the dashes are removed. Returns null when there is no
    /// configuration.
    /// </summary>
    public string GetPanelCloudBlobHash(PanelConfiguration panelConfig)
    {
        var bytes = GetPanelCloudBlob(panelConfig);
        if (bytes != null)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty);
            }
        }

        return null;
    }

    /// <summary>
    /// Wraps a single panel configuration in a configuration file and serializes it. An empty
    /// stored password is passed to the writer as null rather than as an empty string.
    /// </summary>
    public byte[] GetPanelCloudBlob(PanelConfiguration panelConfig)
    {
        var pass = _config.DecryptedPanelDatabasePassword;
        if (string.IsNullOrEmpty(pass)) pass = null;

        PanelConfigurationFile file;
        if (panelConfig != null)
        {
            using (var stream = new MemoryStream())
            {
                var config = new PanelConfigurationFile { panelConfig };
                file = config;
                var writer = new PanelConfigurationFileWriter();
                writer.WriteToStream(stream, file, pass);
                return stream.ToArray();
            }
        }

        return null;
    }

    /// <summary>
    /// Polls the download manager roughly every millisecond until Close clears _running.
    /// </summary>
    private void DownloadManagerThread()
    {
        while (_running)
        {
            _downloadManager.Service();
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Sleeps before each pass, so the first Service call runs about 100 ms after Open.
    /// </summary>
    private void ServiceThread()
    {
        while (_running)
        {
            Thread.Sleep(100);
            Service();
        }
    }

    private void Service()
    {
        try
        {
            // TFTP and panel route servicing run outside _lock. The foreach enumerates whichever
            // _panelRoutes instance was current when the loop began.
            _tftpSequencer?.Service();

            foreach (var route in _panelRoutes.Values)
            {
                route.Service();
            }

            lock (_lock)
            {
                // Broadcast to local routes
                if (_broadcastTimer.IsRunning && _broadcastTimer.ElapsedMilliseconds > BroadcastTimeout)
                {
                    if (_broadcastRoutesQueue.TryDequeue(out var route))
                    {
                        route.SendBroadcastUpdate();
                        _broadcastTimer.Restart();
                    }
                    else
                    {
                        _broadcastTimer.Stop();
                    }
                }

                // Startup timer to prevent wasting cloud resources
                if (_cloudStartupTimer.IsRunning && _cloudStartupTimer.ElapsedMilliseconds > CloudStartupTimeout)
                {
                    // Stopping first makes the start one-shot. ApplyCallback has already stopped
                    // and cleared any previous client before it restarts this timer.
                    _cloudStartupTimer.Stop();
                    // Recreate cloud client
                    _cloudLog.Info($"Starting cloud connection. FeatureLevel: {_cloudFeatureLevel}, Name: {Name}");
                    _cloudClient = new(this, Exiter, _config.CloudUserName, _config.CloudPassword, _productType, _cloudFeatureLevel, Name);
                    _cloudClient.Start();
                }

                if (_cloudClient != null)
                {
                    _cloudClient.Service();

                    // Check cloud configuration
                    CloudConfigurationTrouble = _cloudClient.ConfigurationTrouble;
                    CloudConnectionTrouble = _cloudClient.ConnectionTrouble;

                    // While online after a password change, every panel's stored blob hash is
                    // cleared. The flag is then reset and the configuration written, so this
                    // happens once per change.
                    if (_cloudClient.Online && _config.PasswordChanged)
                    {
                        foreach (var panel in _panelRoutes.Values) { panel.PanelCloudBlobHash = null; }
                        _config.PasswordChanged = false;
                        _config.Write();
                    }

                    // Expire transactions
                    var expire = _cloudTransactions.Where(ct => ct.Value.IsDone()).Select(ct => ct.Key).ToList();
                    foreach (var key in expire) _cloudTransactions.Remove(key);
                    expire.Clear();
                }
                else
                {
                    // With no client, both trouble signals return to normal and every pending
                    // transaction is discarded.
                    CloudConfigurationTrouble = string.Empty;
                    CloudConnectionTrouble = string.Empty;
                    _cloudTransactions.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            TaskExceptionLogger.Log(ex);
            Exiter.Exit();
        }
    }

    /// <summary>
    /// Replays each active local signal as off-normal with its original time to the given routing
    /// info, then reports this route online. The method always returns true.
    /// </summary>
    public override bool SendInternalSignals(bool currentSignal, RoutingInfo routingInfo)
    {
        // Send local server signal
        foreach (var signal in _localSignals)
        {
            // The lock is taken per signal. The concurrent dictionary can be enumerated while
            // SendLocalSignal changes it.
            lock (_lock)
            {
                SendSignal(string.Empty, Type, Name, signal.Value.Type, signal.Value.Id,
                            signal.Value.Name, true, signal.Value.Time,
                            routingInfo, false);
            }
        }

        // Send online
        RouterInstance.RoutingOnline(this, true);

        return true;
    }

    /// <summary>
    /// Set configuration
    /// </summary>
    public void SetConfiguration(ServerConfigurationStruct config)
    {
        // The configuration is persisted before the router port and name change. For every product
        // except NetworkReader, the initial message is then sent again.
        _config.SetConfiguration(config);
        _config.Write();
        RouterInstance.Port = (int)config.Addressing.Port;
        Name = config.Addressing.DeviceName;

        if (_productType != ProductTypeId.NetworkReader)
            InitialMessage.Send(this, RouterInstance); // Reroute signals
    }

    /// <summary>
    /// Check if the cloud have been configured
    /// </summary>
    public bool CloudIsConfigured()
    {
        // Both stored credentials must decrypt with empty entropy and decode as non-empty ASCII.
        // If either decryption fails, the method returns false.
        lock (_lock)
        {
            var ret = false;
            if (Licensing.Cryptography.LocalMachine.Decrypt(_config.CloudUserName, Array.Empty<byte>(), out byte[] username) &&
                Licensing.Cryptography.LocalMachine.Decrypt(_config.CloudPassword, Array.Empty<byte>(), out byte[] password))
            {
                ret = !string.IsNullOrEmpty(System.Text.Encoding.ASCII.GetString(username)) &&
                       !string.IsNullOrEmpty(System.Text.Encoding.ASCII.GetString(password));
            }
            return ret;
        }
    }

    /// <summary>
    /// Returns an empty string when no cloud client exists. CloudAlternateHostname below follows
    /// the same pattern.
    /// </summary>
    public string CloudAddress()
    {
        var address = string.Empty;
        lock (_lock)
        {
            if (_cloudClient != null)
            {
                address = _cloudClient.Address;
            }
        }
        return address;
    }

    public string CloudAlternateHostname()
    {
        var hostname = string.Empty;
        lock (_lock)
        {
            if (_cloudClient != null)
            {
                hostname = _cloudClient.AlternateHostname;
            }
        }
        return hostname;
    }

    public ConcurrentDictionary<string, LocalSignal> LocalSignals() => _localSignals;

    public bool CloudTestBlobHash(string uri, string hash)
    {
        lock (_lock)
        {
            // True only when the client is online, the hash is non-null and it differs from the
            // hash stored in the cloud property, meaning the cloud lacks this version. Offline
            // always gives false, so CloudSendVersion sends nothing.
            return ((_cloudClient != null) && (_cloudClient.Online) &&
                    (hash != null) && (_cloudClient.Property(uri + CloudHashSuffix) != hash));
        }
    }

    public void CloudUpdateBlobHash(string uri, string hash)
    {
        lock (_lock)
        {
            // Stores the hash as the panel's hash property. This is a no-op without a client.
            if (_cloudClient == null) return;
            _cloudClient.Property(uri + CloudHashSuffix, hash);
        }
    }

    /// <summary>
    /// Get current cloud feature level.
    /// </summary>
    public uint CloudFeatureLevel() => _cloudFeatureLevel;

    /// <summary>
    /// Set new cloud feature level.
    /// </summary>
    public void CloudFeatureLevel(uint value)
    {
        // An existing client receives only a boolean, so level 2 sets FeatureLevel true and 0 sets
        // it false. A client created later in Service receives the full value.
        if (_cloudFeatureLevel != value)
        {
            _cloudFeatureLevel = value;
            // Update cloud client
            if (_cloudClient != null)
            {
                _cloudLog.Info($"Changing cloud feature level to {_cloudFeatureLevel}");
                _cloudClient.FeatureLevel = _cloudFeatureLevel != 0;
            }
        }
    }

    public void QueueBroadcast(PanelRoute route)
    {
        // The queue is concurrent, so enqueuing needs no lock. The timer is started only when
        // idle, so enqueuing during a drain does not push back the next send.
        _broadcastRoutesQueue.Enqueue(route);
        lock (_lock)
        {
            if (_broadcastTimer.IsRunning == false) _broadcastTimer.Restart();
        }
    }

    /// <summary>
    /// Sends only transitions. Going off-normal with no entry sends the signal and adds the entry,
    /// and going normal with an entry sends and removes it. Repeating the current state does
    /// nothing, and the key combines type and id.
    /// </summary>
    public void SendLocalSignal(SignalTypeId signalType, string signalId, string signalName, bool offNormal)
    {
        var key = LocalSignal.BuildKey(signalType, signalId);
        LocalSignal signal = null;
        if (_localSignals.ContainsKey(key))
        {
            signal = _localSignals[key];
        }

        // Are we changing the state?
        if ((offNormal && (signal == null)) || ((!offNormal) && (signal != null)))
        {
            var time = DateTime.Now;
            lock (_lock)
            {
                // A null routing info is passed here, unlike the targeted replay in
                // SendInternalSignals.
                SendSignal(string.Empty, Type, Name, signalType, signalId, signalName, offNormal, time, null, false);
            }

            if (offNormal)
            {
                signal = new() { Type = signalType, Id = signalId, Name = signalName, Time = time };
                _localSignals.TryAdd(key, signal);
            }
            else
            {
                _localSignals.TryRemove(key, out _);
            }
        }
    }

    private void RetrieveVersionInformation(ProtocolMessage incoming, ProtocolBuffer data)
    {
        var send = new TransmitBuffer<ProtocolMessage, RoutingInfo>(
            MessageTypes.VersionResponse, data, incoming);
        // Major, minor and build come from VersionInfo, and the third out value is discarded.
        // DBVersion comes from the stored configuration.
        VersionInfo.Get(out var major, out var minor, out var _, out var build);
        send.Message.VersionResponse.Major = (uint)major;
        send.Message.VersionResponse.Minor = (uint)minor;
        send.Message.VersionResponse.Build = (uint)build;
        send.Message.VersionResponse.DBVersion = _config.DBVersion;
        send.Close(ref data);
    }

    private void FormatConfigurationInformation(ProtocolMessage incoming, ProtocolBuffer data)
    {
        // A nonzero Set means the message carries a new configuration. The TFTP sequencer is
        // cleared before applying it, and a zero Set is reported as RT_INVALID_PROTOCOL.
        if (incoming.ServerConfiguration.Set != 0)
        {
            // new configuration. All PanelConfigurations must be refetched
            _tftpSequencer?.Clear();
            SetConfiguration(incoming.ServerConfiguration);
            new TransmitBuffer<ProtocolMessage, RoutingInfo>(
                MessageTypes.ServerConfigurationResponse, data, incoming).Close(ref data);
        }
        else
        {
            // Invalid configuration message
            RouterInstance.RoutingError(data, RoutingStateStruct.ResponseTypeEnum.RT_INVALID_PROTOCOL);
        }
    }

    private void RetrieveConfigurationInformation(ProtocolMessage incoming, ProtocolBuffer data)
    {
        var send = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.ServerConfiguration,
            data, incoming);
        // Fills the response's ServerConfiguration directly from the stored device configuration.
        _config.GetConfiguration(send.Message.ServerConfiguration);
        send.Close(ref data);
    }

    /// <summary>
    /// Backup holds the routes that existed before the apply, keyed by URI prefix. Each configured
    /// entry matched by the loop is removed from it, so whatever remains afterwards is no longer
    /// configured.
    /// </summary>
    private void ApplyCallback(Dictionary<string, Route> backup, List<RoutingConfiguration> routingConfiguration)
    {
        _panelCount = 0;
        // The panel count is reset here and rebuilt by the loop below.
        Name = _config.LocalConfig.DeviceName;

        // Indexes the new configuration by URI prefix. ToDictionary throws if two entries share a
        // prefix.
        var ri = routingConfiguration.ToDictionary(x => x.UriPrefix, x => x);

        // delete file for passive routes that will be removed to avoid them
        // appear again on the next server reboot
        foreach (var item in backup.Where(item => !item.Value.IsLocalRoute && (!item.Value.IsExternal && !ri.ContainsKey(item.Value.Uri))))
        {
            var fileField = $"{item.Value.Uri.Substring(1)}.fpcf";
            try
            {
                File.Delete(Path.Combine(ProductTypes.Get(ProductTypeId.PanelIO).DataPath, fileField));
            }
            catch
            {
                // Ignore
            }
        }

        foreach (var item in routingConfiguration)
        {
            switch (item.Type)
            {
                case ObjectTypeId.objNetworkReader:
                case ObjectTypeId.objNetworkIO:

                    if (item.EndPoint.Address.ToString() == "0.0.0.0") continue;    // skip invalid

                    // An existing network route is kept as it is, and removing it from backup
                    // marks it as still configured.
                    if (backup.ContainsKey(item.UriPrefix))
                    {
                        backup.Remove(item.UriPrefix);
                    }
                    else
                    {
                        var route = new ActiveRoute(item.Type, false, item.EndPoint, Exiter, string.Empty, RouterInstance, item.UriPrefix);
                        RouterInstance.Add(route);
                    }
                    break;

                // This range covers Afc50 and the nine type ids after it, ten values in all.
                case >= ObjectTypeId.Afc50 and <= ObjectTypeId.Afc50 + 9:

                    if (backup.ContainsKey(item.UriPrefix))
                    {
                        // The route already registered under this prefix is cast to PanelRoute.
                        var route = (PanelRoute)backup[item.UriPrefix];

                        // Update password and EndPoint
                        var changed = false;
                        if (route.PanelConnection.Password != item.Password)
                        {
                            route.PanelConnection.Password = item.Password;
                            changed = true;
                        }

                        // Addresses are compared as strings and ports separately. A change to
                        // either, or to the password, closes and reopens the route.
                        if (route.PanelConnection.EndPoint.Address.ToString() != item.EndPoint.Address.ToString() ||
                            route.PanelConnection.EndPoint.Port != item.EndPoint.Port)
                        {
                            route.PanelConnection.EndPoint = item.EndPoint;
                            changed = true;
                        }

                        // Reset route
                        if (changed)
                        {
                            route.Close();
                            route.Open();
                        }

                        backup.Remove(item.UriPrefix);
                    }
                    else
                    {
                        var route = new PanelRoute(item.Type, item.EndPoint, _logging, Exiter, _versionStore,
                                                    item.Password, RouterInstance, item.UriPrefix);
                        RouterInstance.Add(route);
                    }

                    // Counted whether the panel route is new or already existed.
                    _panelCount++;
                    break;
            }
        }

        // Collects the panel routes in the router's table. Any route whose key is still in backup
        // is no longer configured, so it gets version "-1" in the store and an empty cloud hash
        // instead of being kept.
        var panelRoutes = new Dictionary<string, PanelRoute>();
        // The routing table is locked on its own object while it is enumerated.
        lock (RouterInstance.RoutingTable)
        {
            //Save panel routes
            foreach (var route in RouterInstance.RoutingTable.Where(r => r.Value is PanelRoute))
            {
                if (backup.ContainsKey(route.Key) == false)
                {
                    panelRoutes.Add(route.Key, route.Value as PanelRoute);
                }
                else
                {
                    _versionStore.MakeValid(route.Key, "-1");
                    _cloudClient?.Property(route.Key + CloudHashSuffix, string.Empty);
                }
            }
        }

        // Built aside and then swapped in, so no reader enumerates it while it is refilled.
        _panelRoutes = panelRoutes;

        // Restart cloud client
        if (_cloudClient != null)
        {
            // The old client is detached from the field before it is stopped, so later code in
            // this class sees null instead of a stopping client. If the login changed, the
            // persisted cloud configuration is also reset.
            var loginChanged = _cloudClient.IsLoginChanged(_config.CloudUserName, _config.CloudPassword);
            var oldClient = _cloudClient;
            _cloudClient = null;

            oldClient.Stop();
            oldClient.Dispose();
            if (loginChanged)
            {
                _cloudLog.Info("Reseting Cloud Configuration");
                //Reset cloud configuration if login data has changed
                CloudClient.ResetConfiguration(_productType);
            }
        }

        // Without configured credentials the timer stays stopped, and no client exists until a
        // later apply.
        if (CloudIsConfigured())
        {
            _cloudStartupTimer.Restart();
        }
    }

    /// <summary>
    /// Removes this route's URI from the front of the source. With Uri "/LS", "/LS/P1" becomes
    /// "/P1", and a source that does not start with Uri is returned unchanged.
    /// </summary>
    private string CloudUri(ReceiveBuffer<ProtocolMessage, RoutingInfo> message)
    {
        var source = message.Source();
        if (message.Source()[..Uri.Length] == Uri) source = source[Uri.Length..];
        return source;
    }

    /// <summary>
    /// On reconnect, asks each panel for its current status and sends the panel list. It then
    /// clears the cloud properties, and their hash properties, for every non-hash key that is not a
    /// current panel.
    /// </summary>
    private void CloudOnOnline()
    {
        if (_cloudClient != null)
        {
            var uris = new List<string>();
            foreach (var route in _panelRoutes.Values)
            {
                route.RequestCurrentStatus();
                uris.Add(route.Uri);
            }

            _cloudLog.Info($"Sending panel definitions for {uris.Count} panels");
            _cloudClient.SendPanelDefinitions(uris);

            // Non-hash keys start as false and current panels are set true, so only stale keys are
            // cleared. A panel that has no property yet is added as true and skipped.
            var remove = new Dictionary<string, bool>();
            foreach (var set in _cloudClient.PropertySet)
            {
                if (!set.Key.EndsWith(CloudHashSuffix, false, System.Globalization.CultureInfo.InvariantCulture))
                {
                    remove[set.Key] = false;
                }
            }

            foreach (var uri in uris) remove[uri] = true;

            foreach (var r in remove)
            {
                if (!r.Value)
                {
                    _cloudClient.Property(r.Key, string.Empty);
                    _cloudClient.Property(r.Key + CloudHashSuffix, string.Empty);
                }
            }
        }
    }

    public void CloudSendVersion(string uri, string version, string hash)
    {
        // Sends only when the hash differs from the cloud's copy and the version parses as a uint.
        // A version such as "12a" sends nothing.
        if ((_cloudClient != null) && (CloudTestBlobHash(uri, hash)) && UInt32.TryParse(version, out var ver))
        {
            // because of cloud a network reader is reported always as IPX even if a local route is
            if (uri.Length > 4 && uri.Substring(0, 4) == "/IPX") uri = "/IPA" + uri.Substring(4);

            _cloudLog.Info($"SendVersionToken Uri: {uri}, version: {version}, hash: {hash}");

            _cloudClient.SendVersionToken(uri, ver, hash);
        }
    }

    #region ICloudClient

    void ICloudClient.OnlineChanged(bool online)
    {
        _cloudLog.Info($"Online: {online}");
        // Only the transition to online triggers any action; going offline is only logged.
        if (online) CloudOnOnline();
    }

    void ICloudClient.SignalCurrentStatusRequest(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info("SignalCurrentStatusRequest");
        foreach (var route in _panelRoutes.Values)
        {
            route.RequestCurrentStatus();
        }
    }

    /// <summary>
    /// Allocates a local tid, records the cloud's source and tid against it, and routes
    /// RequestInformation to the panel path under this route. The answer is completed in
    /// MessageHandler's Information case. The command handlers below follow the same pattern.
    /// </summary>
    void ICloudClient.InformationRequest(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Information request: {message.Dest()}, Tid: {message.Message.Tid}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        // If the tid is already in use, the older transaction is replaced, so an answer carrying
        // that tid is reported to the newest request.
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.RequestInformation, tid)
        {
            Source = string.Empty,
            Dest = Uri + message.Dest()
        };
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandSilence(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Silence: {message.Dest()}, Tid: {message.Message.Tid}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        command.Message.Command.MessageType = SimpleCommandStruct.MessageEnum;
        // A cloud silence request is carried to the panel as SC_ACKNOWLEDGE.
        command.Message.Command.SimpleCommand.Command = SimpleCommandStruct.SimpleCommandEnum.SC_ACKNOWLEDGE;
        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandReset(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Reset: {message.Dest()}, Tid: {message.Message.Tid}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        command.Message.Command.MessageType = SimpleCommandStruct.MessageEnum;
        // A cloud reset request is carried to the panel as SC_RESET.
        command.Message.Command.SimpleCommand.Command = SimpleCommandStruct.SimpleCommandEnum.SC_RESET;
        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandDrill(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Drill: {message.Dest()}, Tid: {message.Message.Tid}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        command.Message.Command.MessageType = SimpleCommandStruct.MessageEnum;
        // A cloud drill request is carried to the panel as SC_DRILL.
        command.Message.Command.SimpleCommand.Command = SimpleCommandStruct.SimpleCommandEnum.SC_DRILL;
        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandDisable(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Disable: {message.Dest()}, Tid: {message.Message.Tid}, Offnormal: {message.Message.Command.Disable.OffNormal}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        // The zone selector chooses between a single point disable and a zone disable with input
        // and output flags. Unknown selector values fall back to the point disable, and OffNormal
        // supplies the disable flag in every case.
        switch ((ZoneSelectors)message.Message.Command.Disable.ZoneSelector)
        {
            case ZoneSelectors.None:
            default:
                command.Message.Command.MessageType = PointCommandStruct.MessageEnum;
                command.Message.Command.PointCommand.Command = PointCommandStruct.PointCommandEnum.PC_DISABLE;
                command.Message.Command.PointCommand.OffNormal = message.Message.Command.Disable.OffNormal;
                break;

            case ZoneSelectors.InputPoints:
                command.Message.Command.MessageType = ZoneDisableCommandStruct.MessageEnum;
                command.Message.Command.ZoneDisableCommand.Inputs = 1;
                command.Message.Command.ZoneDisableCommand.Outputs = 0;
                command.Message.Command.ZoneDisableCommand.Disable = message.Message.Command.Disable.OffNormal;
                break;

            case ZoneSelectors.OutputPoints:
                command.Message.Command.MessageType = ZoneDisableCommandStruct.MessageEnum;
                command.Message.Command.ZoneDisableCommand.Inputs = 0;
                command.Message.Command.ZoneDisableCommand.Outputs = 1;
                command.Message.Command.ZoneDisableCommand.Disable = message.Message.Command.Disable.OffNormal;
                break;

            case ZoneSelectors.AllPoints:
                command.Message.Command.MessageType = ZoneDisableCommandStruct.MessageEnum;
                command.Message.Command.ZoneDisableCommand.Inputs = 1;
                command.Message.Command.ZoneDisableCommand.Outputs = 1;
                command.Message.Command.ZoneDisableCommand.Disable = message.Message.Command.Disable.OffNormal;
                break;
        }

        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandActivate(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Activate: {message.Dest()}, Tid: {message.Message.Tid}, Offnormal: {message.Message.Command.Disable.OffNormal}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        command.Message.Command.MessageType = PointCommandStruct.MessageEnum;
        // The point is activated with PC_ACTIVATE, and OffNormal is copied into the point command.
        command.Message.Command.PointCommand.Command = PointCommandStruct.PointCommandEnum.PC_ACTIVATE;
        command.Message.Command.PointCommand.OffNormal = message.Message.Command.Disable.OffNormal;
        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandAck(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"Ack: {message.Dest()}");
        var tid = NextTid;
        var ct = new CloudTransaction();
        if (_cloudTransactions.ContainsKey(tid))
        {
            _cloudTransactions[tid] = ct;
        }
        else
        {
            _cloudTransactions.Add(tid, ct);
        }

        ct.Source = source;
        ct.Tid = message.Message.Tid;

        var command = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Command, tid);
        command.Message.Command.MessageType = AckCommandStruct.MessageEnum;
        // Copies the signal type and id that identify which signal the panel should acknowledge.
        var ack = command.Message.Command.AckCommand;
        ack.SignalType = message.Message.Command.Ack.SignalType;
        ack.SignalId = message.Message.Command.Ack.SignalId;

        command.Source = string.Empty;
        command.Dest = Uri + message.Dest();
        command.Close();
        RouteTo(command.Buffer, Router.UIPriority);
    }

    void ICloudClient.CommandBroadcastInformation(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BroadcastInformation: {message.Dest()}");

        var uri = message.Dest();

        // The reply goes out at once, with success meaning the destination is a known panel, and
        // no transaction is recorded. Only a known panel is then asked to broadcast its
        // configuration data.
        if (_cloudClient != null)
        {
            _panelRoutes.TryGetValue(uri, out var route);

            _cloudClient.SendCommandResponse(source, message.Message.Tid, message.Dest(), route != null);
            route?.BroadcastConfigData();
        }
    }

    void ICloudClient.BlobRequest(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BlobRequest: {message.Dest()}, RequestType: {message.Message.Blob.Request.RequestType}");
        var status = CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum.BASE_CANCELED;
        byte[] bytes = null;

        // There are three paths. A known panel's config request is answered from cached data when
        // the route is cached, and otherwise queued to the download manager. A request for the
        // local server is canceled if it is a config request and queued otherwise. Unknown
        // destinations are queued with no route.
        if (_panelRoutes.TryGetValue(message.Dest(), out var route))
        {
            // panel request
            if (route.Cached() && message.Message.Blob.Request.RequestType == CloudProtocolPoco.BlobRequestStruct.BlobRequestTypeEnum.BRTE_CONFIG)
            {
                var file = route.PanelData;
                if (file != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        var config = new PanelConfigurationFile { file };
                        var writer = new PanelConfigurationFileWriter();
                        // Written without a password. CloudClientSendBlobResponse rewrites it with
                        // the panel database password when one is set.
                        writer.WriteToStream(stream, config);
                        bytes = stream.ToArray();
                    }
                }
                // An empty serialization leaves the status at BASE_CANCELED.
                if (bytes != null && bytes.Length > 0)
                    status = CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum.BASE_SUCCEEDED;

                // The panel's DBSignature becomes the version token. If it does not parse as a
                // uint, the request is canceled.
                if (bytes != null && uint.TryParse(route.DBSignature, out var token))
                {
                    CloudClientSendBlobResponse(source, message.Source(), message.Dest(), message.Message.Tid, status, bytes, token);
                }
                else
                {
                    CloudClientSendAck(source, message.Source(), message.Dest(), message.Message.Tid, CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum.BASE_CANCELED, 0, 0);
                }
            }
            else
            {
                _downloadManager.Add(route, source, message.Source(), message.Dest(), message.Message.Tid,
                                     message.Message.Blob.Request.User, route.PanelConnection.Password, message.Message.Blob.Request.RequestType,
                                     null, CloudClientSendBlobResponse, false);
            }
        }
        else if ((message.Dest() == Uri)) // local server request
        {
            if (message.Message.Blob.Request.RequestType != CloudProtocolPoco.BlobRequestStruct.BlobRequestTypeEnum.BRTE_CONFIG)
            {
                _downloadManager.Add(null, source, message.Source(), message.Dest(), message.Message.Tid,
                                     message.Message.Blob.Request.User, message.Message.Blob.Request.Password,
                                     message.Message.Blob.Request.RequestType, null, CloudClientSendBlobResponse, false);
            }
            else
            {
                CloudClientSendAck(source, message.Source(), message.Dest(), message.Message.Tid, CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum.BASE_CANCELED, 0, 0);
            }
        }
        else // Non-existing panel
        {
            _downloadManager.Add(null, source, message.Source(), message.Dest(), message.Message.Tid,
                                 message.Message.Blob.Request.User, message.Message.Blob.Request.Password,
                                 message.Message.Blob.Request.RequestType, null, CloudClientSendBlobResponse, false);
        }
    }

    void ICloudClient.BlobResponse(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BlobResponse: {message.Dest()}");
        var s = message.Source();
        var d = message.Dest();
        var tid = message.Message.Tid;

        // The payload is copied out of the cloud message one byte at a time into a plain array.
        var bytes = new byte[message.Message.Blob.Response.DataLength()];
        for (var i = 0; i < message.Message.Blob.Response.DataLength(); i++)
        {
            bytes[i] = message.Message.Blob.Response.Data(i);
        }

        // A known panel, or any unknown destination, is queued as a configuration write with the
        // true flag and acknowledged through CloudClientSendBlobAck. A blob sent to the local
        // server itself is canceled.
        if (_panelRoutes.TryGetValue(d, out var route))
        {
            _downloadManager.Add(route, source, s, d, tid, message.Message.Blob.Response.User, message.Message.Blob.Response.Password,
                                 CloudProtocolPoco.BlobRequestStruct.BlobRequestTypeEnum.BRTE_CONFIG, bytes, CloudClientSendBlobAck, true);
        }
        else if ((d == Uri)) // local server request
        {
            CloudClientSendAck(source, s, d, tid, CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum.BASE_CANCELED, 0, 0);
        }
        else // Non-existing panel
        {
            _downloadManager.Add(null, source, s, d, tid, message.Message.Blob.Response.User, message.Message.Blob.Response.Password,
                                 CloudProtocolPoco.BlobRequestStruct.BlobRequestTypeEnum.BRTE_CONFIG, bytes, CloudClientSendBlobAck, true);
        }
    }

    void ICloudClient.BlobRequestStatus(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BlobRequestStatus: {message.Dest()}");
        var msgSource = message.Source();
        var msgDest = message.Dest();
        var tid = message.Message.Tid;
        // The download manager reports this transfer's progress through CloudClientSendAck.
        _downloadManager.Result(source, msgSource, msgDest, tid, CloudClientSendAck);
    }

    void ICloudClient.BlobCancelRequest(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BlobCancelRequest: {message.Dest()}");
        var msgSource = message.Source();
        var msgDest = message.Dest();
        var tid = message.Message.Tid;
        // The download manager reports the cancellation result through CloudClientSendAck.
        _downloadManager.CancelRequest(source, msgSource, msgDest, tid, CloudClientSendAck);
    }

    void ICloudClient.BlobAsyncVersionToken(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message)
    {
        _cloudLog.Info($"BlobAsyncVersionToken Received: {message.Dest()}, hash: {message.Message.Blob.AsyncVersionToken.Hash}");
        // The message is acknowledged first. The received hash is then stored, so a later
        // CloudTestBlobHash for the same version finds nothing new to send.
        _cloudClient.SendMessageAck(source, message.Message.Tid);
        CloudUpdateBlobHash(message.Dest(), message.Message.Blob.AsyncVersionToken.Hash);
    }

    /// <summary>
    /// These cloud messages need no handling on this side, so their bodies are empty.
    /// </summary>
    void ICloudClient.BlobAck(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.Heartbeat(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.Registration(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.PanelDefinitions(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.Signal(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.SignalSetNormal(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.SignalClear(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.SignalCurrentStatusStart(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.SignalCurrentStatusEnd(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.InformationResponse(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }
    void ICloudClient.CommandResponse(string source, ReceiveBuffer<CloudProtocolPoco.ProtocolMessage, CloudProtocolPoco.RoutingInfo> message) { }

    /// <summary>
    /// Progress acknowledgement for a running transfer. It is silently dropped if the client has
    /// gone away.
    /// </summary>
    private void CloudClientSendAck(string source, string msgSource, string msgDest, uint tid,
                                    CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum status, uint totalBytes, uint currentBytes)
    {
        if (_cloudClient != null)
        {
            _cloudLog.Info($"SendBlobAck for download progress: {msgSource}, status: {status}");
            _cloudClient.SendBlobAck(source, msgSource, msgDest, tid, status, totalBytes, currentBytes);
        }
    }

    private void CloudClientSendBlobResponse(string source, string msgSource, string msgDest, uint tid,
                                             CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum status, byte[] bytes, uint versionToken)
    {
        // Nothing is sent for a null or empty blob. When a panel database password is configured,
        // the blob is read back and rewritten with that password before sending. The ack status is
        // cast to the response enum by its numeric value.
        if ((_cloudClient != null) && (bytes != null) && (bytes.Length > 0))
        {
            var password = _config.DecryptedPanelDatabasePassword;
            if (!string.IsNullOrEmpty(password))
            {
                using (var sr = new MemoryStream(bytes))
                {
                    using (var sw = new MemoryStream())
                    {
                        var file = new PanelConfigurationFileReader().ReadFromStream(sr);
                        var writer = new PanelConfigurationFileWriter();
                        writer.WriteToStream(sw, file, password);
                        bytes = sw.ToArray();
                    }
                }
            }

            _cloudLog.Info($"SendBlobResponse: {msgSource}, status: {status}, length: {bytes.Length}, version: {versionToken}");
            _cloudClient.SendBlobResponse(source, msgSource, msgDest, tid, (CloudProtocolPoco.BlobResponseStruct.BlobResponseStructEnum)status, bytes, versionToken, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Shares the blob-response delegate signature so that the download manager can call either
    /// one. The bytes and version token are ignored, and the progress counts are sent as zero.
    /// </summary>
    private void CloudClientSendBlobAck(string source, string msgSource, string msgDest, uint tid,
                                        CloudProtocolPoco.BlobAckStruct.BlobAckStructEnum status, byte[] bytes, uint versionToken)
    {
        if (_cloudClient != null)
        {
            _cloudLog.Info($"SendBlobAck: {msgSource}, status: {status}");
            _cloudClient.SendBlobAck(source, msgSource, msgDest, tid, status, 0, 0);
        }
    }
    #endregion

    /// <summary>
    /// Forwards to the subscriber, if any. It is a no-op when none is set.
    /// </summary>
    internal void CallOnDescriptionLoad(string address, string description) => OnDescriptionLoaded?.Invoke(address, description);

    /// <summary>
    /// Tracks only the age of a cloud request and where its answer must go. The stopwatch starts at
    /// construction.
    /// </summary>
    private sealed class CloudTransaction
    {
        private const int CloudTransactionTimeout = 10; //seconds

        private readonly Stopwatch _timeout = new();

        public CloudTransaction()
        {
            _timeout.Start();
        }

        /// <summary>
        /// Age-based only: at 9999 ms it returns false and at 10000 ms true, whether or not an
        /// answer arrived.
        /// </summary>
        public bool IsDone() => _timeout.ElapsedMilliseconds >= CloudTransactionTimeout * 1000;

        public string Source { get; set; }

        public uint Tid { get; set; }
    }
}
