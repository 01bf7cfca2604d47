using System;
using System.Globalization;
using System.Collections.Generic;
using Fenrevel.Core.Extensions;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common.Tftp;
using BlobAckStruct = Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobAckStruct;
using BlobRequestStruct = Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobRequestStruct;
using Fenrevel.RennoVex.Network;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using Fenrevel.Core.Logging;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Common.Discovery;
using Fenrevel.Panels.Configuration;

using Fenrevel.Localization;

namespace Fenrevel.FenrevelServer
{
    // Messages sent from Server to a panel
    internal sealed class PanelRoute : Route, IClientPanelConnection, ITftpSequencer
    {
        private const double HoistwayPanelVersion = 12.17;
        /// <summary>
        /// Serial-number prefix that makes RetrieveVersionInformation report a five-character panel
        /// type and makes DbFetchInternal skip the sensitivity download.
        /// </summary>
        private const string GtsaPrefix = "GTSA7";
        /// <summary>
        /// Compared against _dbFetchTimer in Service; reaching it only asks the panel for its DB
        /// version, and a full download follows only when OnDBVersion sees a changed version.
        /// </summary>
        private const int DbFetchTimeout = 900000; // I should Fetch every 15 minutes.
        /// <summary>
        /// Consecutive failed transfers that take _tftpOnline from its reset value to zero and
        /// raise TFTP trouble; the constructor starts the counter at twice this value, so a new
        /// route tolerates four failures before the first trouble signal.
        /// </summary>
        private const int TftpOfflineTries = 2;
        /// <summary>
        /// 300000 ms is five minutes; Service removes entries older than this, after which
        /// FetchImmediately accepts the same uri again.
        /// </summary>
        private const int RecentSensitivityFetchTimeout = 300000; // Coalesce multiple TFTP requests


        /// <summary>
        /// Shared by every PanelRoute and keyed by network id, then panel id, so a route can name
        /// the other panels of its network in trouble text; access is guarded by locking
        /// _panelNames.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, string>> _panelNames = new();   // network, pid
        /// <summary>
        /// Network definition taken from each panel's own configuration; InsertPanelData writes it
        /// under the same keys as _panelNames, and PanelTroubleDescription reads remote panel names
        /// from it.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, PanelFlash.NetworkDefinition>> _panelNetworks = new();  // network, pid

        /// <summary>
        /// Explicit interface member that forwards to the route's base Uri, so the sequencer and
        /// the router see the same address.
        /// </summary>
        string ITftpSequencer.Uri
        {
            get => base.Uri;
            set => base.Uri = value;
        }

        /// <summary>
        /// Translates router keypad buttons into the single characters passed to
        /// ClientConnection.Keypress.
        /// </summary>
        private static class KeypadButtonToKeypadKeyMap
        {
            private static readonly Dictionary<RemoteKeypressCommandStruct.KeyPressEnum, char> _buttonToKeyMap = new()
            {
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_ZERO, '0' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_ONE, '1' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_TWO, '2' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_THREE, '3' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_FOUR, '4' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_FIVE, '5' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_SIX, '6' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_SEVEN, '7' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_EIGHT, '8' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_NINE, '9' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_ENTER, 'E' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_ESCAPE, 'X' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_SILENCE, 'S' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_DRILL, 'F' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_RESET, 'r' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_ACKNOWLEDGE, 'A' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_UP, 'U' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_LEFT, 'L' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_RIGHT, 'R' },
                { RemoteKeypressCommandStruct.KeyPressEnum.KP_DOWN, 'D' },
            };

            public static char Get(RemoteKeypressCommandStruct.KeyPressEnum button)
            {
                // GetValueOrDefault returns '\0' for a button with no entry, and RemoteKeypress
                // passes that character to the panel unchanged.
                return _buttonToKeyMap.GetValueOrDefault(button);
            }
        }

        /// <summary>
        /// Main lock for panel data, signal building and status flags; _tidList,
        /// _recentSensitivityFetchPoints, _panelNames and _panelConnection each serve as separate
        /// locks for their own state.
        /// </summary>
        private readonly object _lock = new();

        private bool _disposed;

        /// <summary>
        /// Commands forwarded to the panel, keyed by the transaction id sent with them;
        /// OnCmdResponse answers and removes a matched entry, and ReleaseTids answers entries whose
        /// IsDone is set with RT_ERROR.
        /// </summary>
        private readonly Dictionary<ushort, TidElem> _tidList = new();
        /// <summary>
        /// Uri of each event that triggered FetchImmediately, paired with a stopwatch started at
        /// that moment.
        /// </summary>
        private readonly Dictionary<string, Stopwatch> _recentSensitivityFetchPoints = new();
        /// <summary>
        /// Started in the constructor and restarted by Service each time it triggers DbFetchTask.
        /// </summary>
        private readonly Stopwatch _dbFetchTimer = new();
        /// <summary>
        /// Ids of points the panel reported as disabled; OnEvent drops further off-normal trouble
        /// for them, and the refresh callback in SendLocalSignals clears the whole mask.
        /// </summary>
        private readonly DisableMask _disableMask = new();
        private readonly ILogging _logging;

        // Different Online signals
        private readonly BooleanWithTime _online = new();
        /// <summary>
        /// Each flag's State decides whether its trouble signal is off-normal, and its Time is
        /// passed as that signal's time; SendInternalSignals re-sends every flag that is set.
        /// </summary>
        private readonly BooleanWithTime _loginFailure = new();
        private readonly BooleanWithTime _invalidPanel = new();
        private readonly BooleanWithTime _invalidHoistwayPanel = new();
        private readonly BooleanWithTime _invalidRemoteUserOrPassword = new();
        private readonly BooleanWithTime _serialNumberMismatch = new();

        /// <summary>
        /// Created once in the constructor and disposed with the route; Open starts it and Close
        /// stops it.
        /// </summary>
        private readonly ClientConnection _panelConnection;
        /// <summary>
        /// Holds a DB signature per Uri; TftpResult writes "0" for this Uri when a configuration
        /// download fails, and SendBroadcastUpdate stores the new version after a change.
        /// </summary>
        private readonly DBVersionStore _versionStore;
        private readonly string _remoteUser;
        private readonly string _remotePassword;

        /// <summary>
        /// Set by FetchImmediately and consumed by the next Service call, which then restarts the
        /// periodic timer.
        /// </summary>
        private bool _dbFetchImmediately;

        /// <summary>
        /// Source address of the client currently holding remote mode, or null; guarded by locking
        /// _panelConnection.
        /// </summary>
        private string _remoteUri;
        /// <summary>
        /// Filled in by InsertPanelData from the loaded configuration; while _panelId is still
        /// zero, PanelTrouble uses the plain wording without panel names.
        /// </summary>
        private int _networkId;
        private int _panelId;
        private bool _hasSmokeControl;

        /// <summary>
        /// Created by Open and cancelled by Close; background loads use its token, and the
        /// PanelData getter falls back to a default token when it is null.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Non-null while a current-status refresh is pending; SendLocalSignals creates it and
        /// clears it once it reports finished.
        /// </summary>
        private CurrentStatus _currentStatus;
        /// <summary>
        /// Requester of the pending refresh; event and smoke signals are addressed to its Source
        /// until _currentStatus finishes.
        /// </summary>
        private RoutingInfo _refreshRoutingInfo;
        /// <summary>
        /// Sensitivity database from the last successful LoadSensitivity, passed to
        /// PanelDataFormatter when answering information requests.
        /// </summary>
        private DSDB _dsData;

        /// <summary>
        /// Incremented for every outgoing transaction and signal, so it wraps from 65535 back to 0;
        /// CreateTransaction reads and increments it under _tidList.
        /// </summary>
        private ushort _nextTid;    // Starts with 0
        private string _version;
        /// <summary>
        /// Counts down on failed transfers and resets to TftpOfflineTries on success; zero means
        /// TFTP trouble is active.
        /// </summary>
        private int _tftpOnline;
        private DateTime _tftpOnlineTime;
        /// <summary>
        /// Set when the counter crosses zero in either direction, so SendTftpOnlineMsg emits one
        /// signal per transition.
        /// </summary>
        private bool _tftpOnlineChanged;
        private PanelConfiguration _panelData;
        private string _panelCloudBlobHash;
        /// <summary>
        /// Zones reported by the last non-empty "MASK" smoke message, in the order the panel sent
        /// them; null until the first such mask arrives.
        /// </summary>
        private List<int> _smokeZoneMask;

        public bool BadSerial => _serialNumberMismatch.State;
        public override SignalResponseStruct.SignalResponseScopeEnum OffnormalScope => SignalResponseStruct.SignalResponseScopeEnum.SRS_CASCADE;
        public IPEndPoint PanelEndPoint => _panelConnection.EndPoint;
        public string PanelPassword => _panelConnection.Password;
        public string Version => _version;
        public bool IsIPA { get; private set; }
        /// <summary>
        /// Current signature stored for this route's Uri; SendBroadcastUpdate sends it to the cloud
        /// along with the blob hash.
        /// </summary>
        public string DBSignature => _versionStore.Get(Uri);
        public ClientConnection PanelConnection => _panelConnection;

        /// <summary>
        /// Lazily loads the configuration the connection has stored, blocking on the task result
        /// while holding _lock; it stays null while no database is stored, and the next access
        /// tries again.
        /// </summary>
        public PanelConfiguration PanelData
        {
            get
            {
                lock (_lock)
                {
                    if (_panelData == null && _panelConnection.HasDb())
                    {
                        _panelData = _panelConnection.LoadDb(_remoteUser, _remotePassword, true, _cancellationTokenSource?.Token ?? default).Result;
                    }

                    return _panelData;
                }
            }
            set
            {
                // Only null is acted on: it drops the cached configuration and its blob hash so
                // the next reads rebuild both; any other value is ignored.
                if (value == null)
                {
                    _panelData = null;
                    PanelCloudBlobHash = null;
                }
            }
        }

        public string PanelCloudBlobHash
        {
            get
            {
                lock (_lock)
                {
                    // Computed from PanelData on first use; reading PanelData inside this lock
                    // re-enters _lock, which Monitor allows on the same thread.
                    if (_panelCloudBlobHash == null && PanelData != null)
                    {
                        _panelCloudBlobHash = LocalServerRoute.GetPanelCloudBlobHash(PanelData);
                    }
                }

                return _panelCloudBlobHash;
            }
            set
            {
                // As with PanelData, only null clears the cache; other values are ignored.
                if (value == null)
                {
                    _panelCloudBlobHash = null;
                }
            }
        }

        /// <summary>
        /// True while an Upload or DbFetchInternal task runs; DbFetchTask skips the version request
        /// while it is set.
        /// </summary>
        public bool RunningTftp { get; private set; }

        public override bool Online
        {
            get => _online.State;
            set
            {
                // Signals only on an actual change and never after disposal; the signal reports
                // communication when the route is online or when login has failed.
                if (value != _online.State && !_disposed)
                {
                    _online.State = value;
                    SendOnlineInternal(_online.State || _loginFailure.State, null);
                }
            }
        }

        /// <summary>
        /// RouterInstance.LocalRoute cast to LocalServerRoute; the members below use it without a
        /// null check, so the router's local route must be a LocalServerRoute for them to work.
        /// </summary>
        private LocalServerRoute LocalServerRoute => RouterInstance.LocalRoute as LocalServerRoute;

        private bool HasSmokeControl
        {
            get => _hasSmokeControl;
            set
            {
                // The setting is stored even while offline; OnLoginResponse sends the stored value
                // to the panel after the next accepted login.
                _hasSmokeControl = value;

                if (Online)
                {
                    _panelConnection.SendSmokeControlEnable(_hasSmokeControl);
                }
            }
        }

        public PanelRoute(ObjectTypeId objectType, IPEndPoint endPoint, ILogging logging, IApplicationExit exiter, DBVersionStore versionStore, string password, Router router, string uri)
            : base(objectType, string.Empty, router, exiter, uri)
        {
            // Starts online without sending a signal, so the connection's first report of going
            // down is what emits UnableToConnect.
            _online.State = true;
            _versionStore = versionStore;
            _logging = logging;
            // SerialNumber is the Uri with its first character dropped; SendInternalSignals
            // restores it the same way if it becomes empty.
            _panelConnection = new ClientConnection(this, exiter, endPoint, _remoteUser, _remotePassword, password, Path.GetDirectoryName(_versionStore.FileName), false)
            {
                Logging = _logging,
                OnRemoteUserError = OnRemoteUserError,
                SerialNumber = Uri[1..]
            };

            // For a route created without a name, a configuration already stored on disk supplies
            // the panel name and registers the panel in the shared network maps.
            if (string.IsNullOrEmpty(Name))
            {
                var p = PanelData;
                if (p != null)
                {
                    Name = p.GetStruct<PanelFlash.SystemOptions>()?.PanelName ?? string.Empty;
                    InsertPanelData(p);
                }
            }

            _dbFetchTimer.Start();
            // Starting at twice TftpOfflineTries gives a new route four failed transfers before
            // TFTP trouble, instead of the two allowed after any success.
            _tftpOnline = TftpOfflineTries * 2;

            // Just get the panel to try to login
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(Open), exiter);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Set before Close so the Online setter stops emitting signals while the
                // connection shuts down.
                _disposed = true;

                if (disposing)
                {
                    Close();
                    _panelConnection.Dispose();
                }

                base.Dispose(disposing);
            }
        }

        public override bool Open()
        {
            // A panel marked IPA stays closed when the local server lacks IPA support; setting
            // Online to false then emits the not-available text from SendOnlineInternal.
            if (LocalServerRoute.HasIpaSupport || !IsIPA)
            {
                base.Open();
                lock (_lock)
                {
                    // Guarded so repeated Open calls start the connection only once, until Close
                    // clears the token source.
                    if (_cancellationTokenSource == null)
                    {
                        _cancellationTokenSource = new CancellationTokenSource();
                        _panelConnection.Start(_cancellationTokenSource.Token);
                    }
                }
            }
            else
            {
                Online = false;
            }

            return true;
        }

        public override bool Close()
        {
            // Mirrors Open's guard; an IPA panel without support returns false without touching
            // the connection, which is why OnHeartbeat clears IsIPA before calling Close.
            if (LocalServerRoute.HasIpaSupport || !IsIPA)
            {
                // Stops the connection first, then cancels the token so in-flight loads end, then
                // drops the source so a later Open creates a new one.
                _panelConnection.Stop();
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;

                return base.Close();
            }

            return false;
        }

        protected override void MessageHandler(ProtocolBuffer message)
        {
            // I am sending to an external Panel
            var mrb = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(message);
            // A message that fails to parse is reported back to the router as an unprocessed
            // message type.
            if (mrb.Success())
            {
                var m1 = mrb.Message;
                switch (m1.MessageType)
                {
                    // Status-type messages addressed to a panel are dropped without a reply.
                    case MessageTypes.Information:
                    case MessageTypes.Signal:
                    case MessageTypes.SignalResponse:
                    case MessageTypes.SignalClear:
                    case MessageTypes.RoutingState:
                    case MessageTypes.MaintenanceResponse:
                        break;

                    case MessageTypes.Command:
                        // Smoke-control enable only changes local state, so it is accepted while
                        // disconnected; every other command needs a live connection or is answered
                        // RT_ROUTE_DOWN.
                        if (_panelConnection.IsConnected || m1.Command.MessageType == SmokeControlEnableCommandStruct.MessageEnum)
                        {
                            SendCommand(mrb, m1, message);
                        }
                        else
                        {
                            RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_ROUTE_DOWN);
                        }

                        break;

                    case MessageTypes.VersionRequest:
                        RetrieveVersionInformation(m1, message);
                        break;

                    case MessageTypes.RequestInformation:
                        // Both branches build the reply into message while holding _lock, so the
                        // lazy PanelData load and formatting do not interleave with other readers;
                        // the reply is sent only after the lock is released.
                        if (m1.RequestInformation.RequestType == RequestInformationStruct.RequestTypeEnum.RIS_MULTIPLE)
                        {
                            bool lockTaken = false;
                            try
                            {
                                // Monitor.Enter with lockTaken is the expanded form of a lock
                                // statement; Exit runs only if the lock was actually acquired.
                                Monitor.Enter(_lock, ref lockTaken);
                                var f = new PanelDataFormatter(PanelData, _dsData, this);
                                f.ReadMultipleInformation(m1, message);
                            }
                            finally
                            {
                                if (lockTaken)
                                {
                                    Monitor.Exit(_lock);
                                }
                            }

                            SendBack(message, Router.UIPriority);
                        }
                        else
                        {
                            bool lockTaken = false;
                            try
                            {
                                Monitor.Enter(_lock, ref lockTaken);
                                var f = new PanelDataFormatter(PanelData, _dsData, this);
                                f.Format(m1, message);
                            }
                            finally
                            {
                                if (lockTaken)
                                {
                                    Monitor.Exit(_lock);
                                }
                            }

                            SendBack(message, Router.UIPriority);
                        }

                        break;

                    case MessageTypes.ObjectList:
                        if (m1.ObjectList.MessageType == ObjectListRequestStruct.MessageEnum)
                        {
                            bool lockTaken = false;
                            try
                            {
                                Monitor.Enter(_lock, ref lockTaken);
                                // Object lists need only the configuration, so no sensitivity data
                                // and no route are passed.
                                var f = new PanelDataFormatter(PanelData, null, null);
                                f.ObjectList(m1, mrb.Dest(), message);
                            }
                            finally
                            {
                                if (lockTaken)
                                {
                                    Monitor.Exit(_lock);
                                }
                            }

                            SendBack(message, Router.UIPriority);
                        }
                        else
                        {
                            RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                        }

                        break;

                    case MessageTypes.MaintenanceRequest:
                        // Maintenance requests are answered MR_NOTSUPPORTED here, reusing the
                        // request buffer for the reply.
                        var tbMr = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.MaintenanceResponse, message, m1);
                        tbMr.Message.MaintenanceResponse.ResponseType = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_NOTSUPPORTED;
                        tbMr.Close(ref message);
                        SendBack(message, Router.UIPriority);
                        break;

                    default:
                        RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                        break;
                }
            }
            else
            {
                RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
            }
        }

        public void RequestCurrentStatus()
        {
            RouterInstance.SignalRequest.SignalOnlineHook(this, true);
        }

        public void Service()
        {
            // Answers finished transactions first, so stale commands receive RT_ERROR on each
            // service pass.
            ReleaseTids();

            // Either 900000 ms have elapsed or FetchImmediately asked for a check; in both cases
            // only a version request is sent here, and OnDBVersion decides whether to download.
            if (_dbFetchTimer.ElapsedMilliseconds > DbFetchTimeout || _dbFetchImmediately)
            {
                _dbFetchImmediately = false;
                _dbFetchTimer.Restart();
                DbFetchTask();
            }

            lock (_recentSensitivityFetchPoints)
            {
                // Keys are collected first, because removing from a Dictionary while enumerating
                // it throws.
                var times = new List<string>();

                foreach (var kvp in _recentSensitivityFetchPoints)
                {
                    if (kvp.Value.ElapsedMilliseconds > RecentSensitivityFetchTimeout)
                    {
                        times.Add(kvp.Key);
                    }
                }

                foreach (string key in times)
                {
                    _recentSensitivityFetchPoints.Remove(key);
                }
            }
        }

        public override string OnlineClarifier(bool alternate = false)
        {
            // The alternate form skips the panel name and uses the base wording.
            if (_panelConnection.PanelName?.Length > 0 && alternate == false)
            {
                return _panelConnection.PanelName;
            }

            return base.OnlineClarifier(alternate);
        }

        public void OnRemoteUserError(bool state)
        {
            // always is true, so each report from the connection produces a signal even when the
            // state did not change.
            SendInvalidRemoteUserOrPassword(state, true, _panelConnection.PanelName, null);
        }

        public override bool SendLocalSignals(RoutingInfo routingInfo)
        {
            lock (_lock)
            {
                // An offline route or a failed login cannot deliver a panel refresh, so any
                // pending status is ended here instead of waiting.
                if (!Online || _loginFailure.State)
                {
                    _currentStatus?.OnRefreshEnd();  // This is the first signal to be sent.  Send current Status and DB signal now.
                }

                // Three outcomes: a finished status is cleared and true returned; an unfinished
                // one is left running and false returned; with none, a new CurrentStatus is
                // created and false returned, so true comes only after a refresh completes.
                if (_currentStatus != null)
                {
                    if (_currentStatus?.IsFinished() ?? true)
                    {
                        _currentStatus = null;
                        _refreshRoutingInfo = null;
                        return true;
                    }

                    // We are planning on sending our current position signals, if another client sends a request for current
                    //  position (perhaps the signalOnlineHook(update) in SendLocalSignals).  So we will send a new currentStatus after we have 
                    //  all ready sent one.
                    return false;
                }

                _refreshRoutingInfo = routingInfo;
                // We have been alive long enough, Tell our panel to send its current position.
                _currentStatus = new CurrentStatus(_ => {
                    _panelConnection.Command(Command.Refresh, (uint)_nextTid++);
                    _disableMask.Clear();
                });

                return false;
            }
        }

        public override bool SendInternalSignals(bool currentSignal, RoutingInfo routingInfo)
        {
            // Each active trouble flag is re-sent with always set, so the requester named by
            // routingInfo receives it even though the state did not change.
            if (_loginFailure.State)
            {
                SendLoginTrouble(true, _panelConnection.PanelName, routingInfo);
            }

            if (_invalidPanel.State)
            {
                SendInvalidPanel(true, true, _panelConnection.PanelName, routingInfo);
            }

            if (_invalidHoistwayPanel.State)
            {
                SendInvalidPanelWithoutHoistway(true, true, _panelConnection.PanelName, routingInfo);
            }

            if (_serialNumberMismatch.State)
            {
                SendSerialNumberMismatch(true, true, _panelConnection.PanelName, routingInfo);
            }

            if (_invalidRemoteUserOrPassword.State)
            {
                SendInvalidRemoteUserOrPassword(true, true, _panelConnection.PanelName, routingInfo);
            }

            // Connection and TFTP state are re-sent only while TFTP trouble is active or the route
            // is offline.
            if (_tftpOnline == 0 || !Online)
            {
                SendOnlineInternal(Online || _loginFailure.State, null);
                SendTftpOnline(Online, routingInfo);
            }

            if (string.IsNullOrEmpty(_panelConnection.SerialNumber))
            {
                // Same derivation as the constructor: the Uri without its first character.
                _panelConnection.SerialNumber = Uri[1..];
            }

            if (Online)
            {
                QueueBroadcastUpdate();
            }

            base.SendInternalSignals(currentSignal, routingInfo);

            return true;
        }

        public void BroadcastConfigData()
        {
            // Nothing is broadcast until a configuration is available.
            if (PanelData != null)
            {
                try
                {
                    var by = new PanelDataFormatter(PanelData, null, null);
                    // Recursive discovery from the root lists the configuration's objects; each
                    // child becomes one ObjectList entry and one Information entry with empty
                    // property data, at the same index.
                    ChildrenRecursiveResult children = by.Discovery.GetChildrenRecursive("/");
                    if (children.Result == DiscoveryResultStatus.Success)
                    {
                        var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.MultipleInformation, _nextTid++);
                        MultipleInformationResponseStruct mi = tb.Message.MultipleInformation;
                        mi.Error = MultipleInformationResponseStruct.ObjectListErrorResponseEnum.DER_NONE;
                        mi.Objects.ObjectListInfoCreate(children.Children.Count, tb.Buffer);
                        mi.Items.InformationInfoCreate(children.Children.Count, tb.Buffer);
                        for (int i = 0; i < children.Children.Count; i++)
                        {
                            ChildrenRecursiveResultEntry e = children.Children[i];
                            ObjectListEntryStruct ol = mi.Objects.ObjectListInfo(i);
                            ol.Type = (uint)e.Type;
                            ol.UriPrefix = e.Uri;
                            ol.Name = e.Name;
                            InformationStruct info = mi.Items.InformationInfo(i);
                            info.MessageType = InformationPropertyDataStruct.MessageEnum;
                            info.Type = (uint)e.Type;
                            info.Name = e.Name;
                            info.PropertyData.ItemsCreate(0, tb.Buffer);
                        }

                        // Now setting up the routing info
                        tb.Source = Uri;
                        tb.Dest = "/*";
                        tb.Close();
                        RouteTo(tb.Buffer, Router.BackgroundPriority);
                    }
                }
                catch (Exception ex)
                {
                    // A formatting failure is logged and then shuts the application down through
                    // Exiter.
                    TaskExceptionLogger.Log(ex);
                    Exiter.Exit();
                }
            }
        }

        public IPEndPoint PrimaryEndPoint()
        {
            IPEndPoint ep = _panelConnection.EndPoint;
            // A copy, so changing its port leaves the connection's endpoint untouched.
            var rv = new IPEndPoint(ep.Address, ep.Port);
            // For an IPX serial on a port other than 32000, the transfer port is the panel port
            // plus 1000, e.g. 5000 becomes 6000; every other panel uses port 69.
            if (_panelConnection.SerialNumber != null
                && _panelConnection.SerialNumber.Length > 3
                && _panelConnection.SerialNumber.Substring(0, 3) == "IPX"
                && PanelConnection.EndPoint.Port != 32000)
            {
                rv.Port = PanelConnection.EndPoint.Port + 1000;
            }
            else
            {
                rv.Port = 69;
            }

            return rv;
        }

        public bool Cached()
        {
            // Cached only when all three hold: a stored signature, a known serial number and a
            // database file held by the connection.
            return !string.IsNullOrEmpty(_versionStore.Get(Uri))
                   && !string.IsNullOrEmpty(_panelConnection.SerialNumber)
                   && _panelConnection.HasDb();
        }

        public void Upload(DownloadData dd, Action<DownloadData, BlobAckStruct.BlobAckStructEnum, uint, uint> tftpStatus, Action<byte[]> result)
        {
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
            {
                RunningTftp = true;

                // FOO_TXT requests fetch "foo.txt" and return its bytes as they are; every other
                // request fetches "Fenrevel_login" first.
                string filename = dd.RequestType == BlobRequestStruct.BlobRequestTypeEnum.BRTE_FOO_TXT ? "foo.txt" : "Fenrevel_login";

                byte[] data = await _panelConnection.LoadDb(
                    _remoteUser,
                    _remotePassword,
                    filename,
                    _cancellationTokenSource.Token
                );

                // Each transfer outcome feeds the TFTP failure counter; config false means a
                // failure here does not overwrite the stored signature.
                TftpResult(data != null, false);

                if (data != null && dd.RequestType != BlobRequestStruct.BlobRequestTypeEnum.BRTE_FOO_TXT)
                {
                    // The login file is decoded with Encoding.Default and must start with "Login
                    // Successful" (ordinal comparison); otherwise the request is reported failed
                    // and result is never called.
                    string tagFile = Encoding.Default.GetString(data);
                    if (tagFile.StartsWith("Login Successful", StringComparison.Ordinal))
                    {
                        PanelConfiguration p = await _panelConnection.LoadDb(
                            _remoteUser,
                            _remotePassword,
                            true,
                            _cancellationTokenSource.Token
                        );

                        TftpResult(p != null, false);

                        if (p != null)
                        {
                            using var stream = new MemoryStream();
                            // The configuration is serialized as a PanelConfigurationFile in
                            // memory, and those bytes replace the login text as the result.
                            var pcf = new PanelConfigurationFile { { p } };
                            var pcfw = new PanelConfigurationFileWriter();
                            pcfw.WriteToStream(stream, pcf);
                            data = stream.ToArray();
                        }
                    }
                    else
                    {
                        tftpStatus(dd, BlobAckStruct.BlobAckStructEnum.BASE_FAILED, 0, 0);
                        RunningTftp = false;
                        return;
                    }
                }

                result(data);
                // Success is judged only by whether data is non-null.
                var status = data != null ? BlobAckStruct.BlobAckStructEnum.BASE_SUCCEEDED : BlobAckStruct.BlobAckStructEnum.BASE_FAILED;

                tftpStatus(dd, status, 0, 0);
                RunningTftp = false;
            }), Exiter);
        }

        private void SendTftpOnline(bool online, RoutingInfo routingInfo)
        {
            // While online, TFTP is reported down only when the failure counter is zero; while
            // offline, the restored form is sent.
            if (online)
            {
                if (_tftpOnline == 0)
                {
                    SendTftpOnlineMsg(false, routingInfo);
                }
                else
                {
                    SendTftpOnlineMsg(true, routingInfo);
                }
            }
            else
            {
                SendTftpOnlineMsg(true, routingInfo);
            }
        }

        private void SendTftpOnlineMsg(bool online, RoutingInfo routingInfo)
        {
            // TftpResult sets the flag and this method clears it, so repeated calls after one
            // transition send nothing more.
            if (_tftpOnlineChanged)
            {
                _tftpOnlineChanged = false;
                SendSignal(string.Empty, Type, string.Empty, SignalTypeId.MissingTftp, string.Empty,
                     online ? Resources.Tftp_Communication_Trouble_Restored : Resources.Tftp_Communication_Trouble,
                    !online, _tftpOnlineTime, routingInfo);
            }
        }

        private void SendOnlineInternal(bool online, RoutingInfo routingInfo)
        {
            string s;
            // IPA panels without server support get a fixed explanation instead of the
            // communication text.
            if (!LocalServerRoute.HasIpaSupport && IsIPA)
            {
                s = Resources.Panel_not_available_when_using_SED_license;
            }
            else
            {
                // Uses the local router's name if set, otherwise its route Uri with the prefix
                // skipped; the panel side of the text comes from OnlineClarifier.
                string name = !string.IsNullOrEmpty(RouterInstance.Name) ? RouterInstance.Name : SkipPrefix(RouterInstance.LocalRoute.Uri);
                s = online ? string.Format(Resources.Placeholder0_Is_Able_To_Communicate_With_placeholder1, name, OnlineClarifier())
                    : string.Format(Resources.Placeholder0_Is_Unable_To_Communicate_With_placeholder1, name, OnlineClarifier());
            }
            // Off-normal when not online, stamped with _online.Time rather than the current time.
            SendSignal(string.Empty, Type, string.Empty, SignalTypeId.UnableToConnect, string.Empty, s, !online, _online.Time, routingInfo);
        }

        private void SendUnknownXml()
        {
            // Reported under the MissingTftp signal type, off-normal and stamped with the current
            // UTC time.
            SendSignal(string.Empty, Type, string.Empty, SignalTypeId.MissingTftp, string.Empty, Resources.Received_Unknown_Message, true, DateTime.UtcNow, null);
        }

        private void RetrieveVersionInformation(ProtocolMessage m1, ProtocolBuffer message)
        {
            lock (_lock)
            {
                var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.VersionResponse, message, m1);
                uint major = 0, minor = 0, build = 0;
                // The version must have exactly three dot-separated parts: "3.2.1" gives 3, 2 and
                // 1, while "3.2" or a null version leaves all three at zero; a part that fails to
                // parse stays zero.
                string[] nums = (_version ?? string.Empty).Split('.');
                if (nums.Length == 3)
                {
                    uint.TryParse(nums[0], out major);
                    uint.TryParse(nums[1], out minor);
                    uint.TryParse(nums[2], out build);
                }

                tb.Message.VersionResponse.Major = major;
                tb.Message.VersionResponse.Minor = minor;
                tb.Message.VersionResponse.Build = build;
                string serialNumber = _panelConnection.SerialNumber;
                int truncLength;
                // PanelType is the front of the serial: GTSA7 serials keep five characters, other
                // serials drop their last seven (a 12-character serial keeps 5), and a serial of
                // seven or fewer characters is kept whole.
                if (serialNumber[..GtsaPrefix.Length] == GtsaPrefix)
                {
                    truncLength = 5;
                }
                else
                {
                    truncLength = serialNumber.Length > 7 ? serialNumber.Length - 7 : serialNumber.Length;
                }

                serialNumber = serialNumber[..truncLength];
                tb.Message.VersionResponse.PanelType = serialNumber;
                tb.Close(ref message);
            }

            SendBack(message, Router.UIPriority);
        }

        private ushort CreateTransaction(ProtocolBuffer message)
        {
            ushort tid;
            lock (_tidList)
            {
                // Reading and incrementing _nextTid under _tidList gives each new entry a distinct
                // id among concurrent callers of this method.
                tid = _nextTid++;
                _tidList[tid] = new TidElem(message);
            }

            return tid;
        }

        private void SendCommand(ReceiveBuffer<ProtocolMessage, RoutingInfo> mrb, ProtocolMessage m1, ProtocolBuffer message)
        {
            // For Dest "/A/B/C", dropping the first character and the first segment leaves parts
            // [B, C], and id is built from "/B/C".
            string[] parts = mrb.Dest()[1..].Split('/').Skip(1).ToArray();
            string id = AddressConvert.ToUniqueId("/" + string.Join("/", parts));
            // Cases that return have already replied or leave the reply to OnCmdResponse; cases
            // that break fall through to the end, where a CommandResponse is built from message
            // and sent back.
            switch (m1.Command.MessageType)
            {
                case SimpleCommandStruct.MessageEnum:
                    {
                        switch (m1.Command.SimpleCommand.Command)
                        {
                            case SimpleCommandStruct.SimpleCommandEnum.SC_SILENCE:
                                _panelConnection.Command(Command.Silence, CreateTransaction(message));
                                return;

                            case SimpleCommandStruct.SimpleCommandEnum.SC_RESET:
                                _panelConnection.Command(Command.Reset, CreateTransaction(message));
                                return;

                            case SimpleCommandStruct.SimpleCommandEnum.SC_CONTROL_RESET:
                                _panelConnection.Command(Command.ControlReset, CreateTransaction(message));
                                return;

                            case SimpleCommandStruct.SimpleCommandEnum.SC_REFRESH:
                                // Refresh is recorded as a transaction but not sent to the panel;
                                // the router is asked to refresh this route's signals instead, and
                                // the entry stays in _tidList until ReleaseTids or OnCmdResponse
                                // removes it.
                                CreateTransaction(message);
                                LocalServerRoute.RouterInstance.SignalRequest.SignalOnlineHook(this, true);
                                return;

                            default:
                                SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND, Router.UIPriority);
                                break;
                        }
                    }

                    break;

                case PointCommandStruct.MessageEnum:
                    {
                        switch (m1.Command.PointCommand.Command)
                        {
                            case PointCommandStruct.PointCommandEnum.PC_BYPASS:
                                // OffNormal selects the direction passed to the panel, and id is
                                // the unique id of the addressed point.
                                _panelConnection.PointCommand(PointCommand.Bypass, CreateTransaction(message), m1.Command.PointCommand.OffNormal != 0, id);
                                return;

                            case PointCommandStruct.PointCommandEnum.PC_UNBYPASS:
                                _panelConnection.PointCommand(PointCommand.Unbypass, CreateTransaction(message), m1.Command.PointCommand.OffNormal != 0, id);
                                return;

                            case PointCommandStruct.PointCommandEnum.PC_OUT_OF_SERVICE:
                                // Out-of-service needs a version that parses with the invariant
                                // culture to at least 12.169: "12.17" passes, while "12.16" or an
                                // unknown version is refused with RT_ERROR and the hoistway
                                // upgrade signal.
                                if (!double.TryParse(_version, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double versionNumber) || versionNumber < 12.169)
                                {
                                    SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_ERROR, Router.UIPriority);
                                    SendInvalidPanelWithoutHoistway(true, false, _panelConnection.PanelName, null);
                                    return;
                                }

                                _panelConnection.PointCommand(PointCommand.HwtOutOfService, CreateTransaction(message), m1.Command.PointCommand.OffNormal != 0, id);
                                return;

                            case PointCommandStruct.PointCommandEnum.PC_MANUAL_OVERRIDE:
                                // Manual override is sent as the same panel command, aimed at the
                                // fixed SMKCTRLOVERRIDE id instead of the addressed point.
                                _panelConnection.PointCommand(PointCommand.HwtOutOfService, CreateTransaction(message), m1.Command.PointCommand.OffNormal != 0, "SMKCTRLOVERRIDE");
                                return;

                            case PointCommandStruct.PointCommandEnum.PC_MANUAL_OPEN_ON:
                            case PointCommandStruct.PointCommandEnum.PC_MANUAL_CLOSED_OFF:
                                {
                                    List<int> zonesList = new();
                                    // Manual open or closed needs at least one zone; the id
                                    // becomes the ON or OFF override id, and every zone number
                                    // from the message is passed to the panel.
                                    if (m1.Command.PointCommand.ZonesLength() != 0)
                                    {
                                        id = m1.Command.PointCommand.Command == PointCommandStruct.PointCommandEnum.PC_MANUAL_CLOSED_OFF
                                            ? "SMKCTRLOFFOVERRIDE"
                                            : "SMKCTRLONOVERRIDE";

                                        for (int j = 0; j < m1.Command.PointCommand.ZonesLength(); j++)
                                        {
                                            zonesList.Add((int)m1.Command.PointCommand.Zones(j));
                                        }

                                        _panelConnection.ManualControlZoneCommand(CreateTransaction(message), m1.Command.PointCommand.OffNormal != 0, id, zonesList.ToArray());
                                    }
                                    else
                                    {
                                        SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_ERROR, Router.UIPriority);
                                    }

                                    break;
                                }

                            default:
                                SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND, Router.UIPriority);
                                break;
                        }
                    }

                    break;

                case ZoneDisableCommandStruct.MessageEnum:
                    // parts[1] holds the 1-based zone address; zones above the panel maximum are
                    // rejected as invalid.
                    if (AddressConvert.PointInfoFromAddress(parts[1], out int zone, out _)
                        && zone <= PanelFlash.Zone.MaximumNumberOfZones)
                    {
                        // RT_OK is sent right after the command is handed to the connection, not
                        // on the panel's answer.
                        _panelConnection.ZoneDisableCommand(
                            m1.Command.ZoneDisableCommand.Disable != 0,
                            CreateTransaction(message),
                            zone,
                            m1.Command.ZoneDisableCommand.Inputs != 0,
                            m1.Command.ZoneDisableCommand.Outputs != 0
                            );
                        SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_OK, Router.UIPriority);
                    }
                    else
                    {
                        SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND, Router.UIPriority);
                    }

                    break;

                case SmokeControlEnableCommandStruct.MessageEnum:
                    // Any command other than SC_ENABLE disables smoke control; the setter forwards
                    // the change to the panel only while online.
                    HasSmokeControl = m1.Command.SmokeControlEnableCommand.Command == SmokeControlEnableCommandStruct.SimpleCommandEnum.SC_ENABLE;
                    SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_OK, Router.UIPriority);
                    break;

                case AckCommandStruct.MessageEnum:
                    // Acknowledgement goes out as a point command on the signal id, with
                    // off-normal fixed to true.
                    _panelConnection.PointCommand(PointCommand.Ack, CreateTransaction(message), true, m1.Command.AckCommand.SignalId);
                    return;

                case RemoteKeypressCommandStruct.MessageEnum:
                    // Keypress and remote-mode results are computed locally and answered at event
                    // priority.
                    SendCommandResponse(message, RemoteKeypress(mrb.Source(), KeypadButtonToKeypadKeyMap.Get(m1.Command.RemoteKeypressCommand.Key)), Router.EventPriority);
                    return;

                case RemoteModeCommandStruct.MessageEnum:
                    SendCommandResponse(message,
                        RemoteMode(mrb.Source(), m1.Command.RemoteModeCommand.Enable != 0, m1.Command.RemoteModeCommand.Unlimited != 0), Router.EventPriority);
                    return;

                default:
                    SendCommandResponse(message, CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND, Router.UIPriority);
                    break;
            }

            var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.CommandResponse, message, m1);
            tb.Close(ref message);
            SendBack(message, Router.UIPriority);
        }

        private void SendCommandResponse(ProtocolBuffer msg, CommandResponseStruct.ResponseTypeEnum response, uint priority)
        {
            lock (_lock)
            {
                // The stored request is parsed again from just after the routing header, since
                // earlier reads moved its position; if parsing fails, no response is sent.
                var m2 = new ProtocolMessage(msg);
                msg.ReadPosition = RoutableBuffer.RoutableHeaderSize;
                bool success = true;
                m2.From(ref success);
                if (success)
                {
                    var tb2 = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.CommandResponse, msg, m2);
                    tb2.Message.CommandResponse.ResponseType = response;
                    tb2.Close(ref msg);
                    SendBack(msg, priority);
                }
            }
        }

        void IClientPanelConnection.OnLoginResponse(ClientConnection c, bool accepted)
        {
            lock (_lock)
            {
                // Equality means the flag is about to change: a login failure clears when a login
                // is accepted and is set when one is refused, while repeated identical results
                // send nothing.
                if (_loginFailure.State == accepted)
                {
                    _loginFailure.State = !accepted;
                    SendLoginTrouble(!accepted, c.PanelName, null);
                }

                if (accepted)
                {
                    // The panel receives the current smoke-control setting after each accepted
                    // login.
                    _panelConnection.SendSmokeControlEnable(_hasSmokeControl);
                }

                Type = PanelSerialNumber.GetDeviceType(c.SerialNumber);  // Now I know what type of panel it is if I did not before
            }
        }

        void IClientPanelConnection.OnConnectionState(ClientConnection c, ConnectionState state)
        {
            lock (_lock)
            {
                switch (state)
                {
                    case ConnectionState.Connected:
                        RouterInstance.SignalRequest.SignalOnlineHook(this, true);  // make sure update may get set if it wasn't
                        // Asks for the DB version (answered in OnDBVersion) and the firmware
                        // version (answered in OnVersion) before marking the route online.
                        DbFetchTask();
                        _panelConnection.RequestVersion(_nextTid++);

                        // always is false, so invalid-panel trouble is cleared only if it was set.
                        SendInvalidPanel(false, false, c.PanelName, null);

                        Online = true;
                        break;

                    // Any refresh state, including its start, ends the pending current-status
                    // wait.
                    case ConnectionState.RefreshStart:
                    case ConnectionState.RefreshEnd:
                    case ConnectionState.RefreshError:
                        _currentStatus?.OnRefreshEnd();
                        break;

                    case ConnectionState.SentLogin:
                        break;

                    case ConnectionState.RetryingConnection:
                        break;

                    default:                  // not connected ...
                        _currentStatus?.OnRefreshEnd();
                        // Going offline also clears bad remote-credential trouble and releases any
                        // remote-mode session.
                        Online = false;
                        SendInvalidRemoteUserOrPassword(false, false, _panelConnection.PanelName, null);
                        StopRemoteData();
                        break;
                }
            }
        }

        private string PanelTroubleDescription(int forPanel, int fromPanel)
        {
            // Builds the "for ... from ..." suffix; both halves prefer the name from fromPanel's
            // network definition, indexed by panel number minus one (panel 3 reads Panels[2]),
            // then the name saved by InsertPanelData, then the bare number.
            lock (_panelNames)
            {
                var strDescr = string.Empty;
                if (_panelNames.ContainsKey(_networkId) && _panelNames[_networkId].ContainsKey(forPanel))
                {
                    if (_panelNetworks[_networkId][fromPanel] != null)
                    {
                        strDescr += string.Format(Resources._for_placeholder0_Panel_placeholder1,
                            _panelNetworks[_networkId][fromPanel].Panels[forPanel - 1].PanelName, forPanel);
                    }
                    else
                    {
                        strDescr += string.Format(Resources._for_placeholder0_Panel_placeholder1, _panelNames[_networkId][forPanel], forPanel);
                    }
                }
                else
                {
                    strDescr += string.Format(Resources._for_Panel_placeholder0, forPanel);
                }

                if (_panelNames.ContainsKey(_networkId) && _panelNames[_networkId].ContainsKey(fromPanel))
                {
                    if (_panelNetworks[_networkId][fromPanel] != null)
                    {
                        strDescr += string.Format(Resources._from_placeholder0_Panel_placeholder1,
                            _panelNetworks[_networkId][fromPanel].Panels[fromPanel - 1].PanelName, fromPanel);
                    }
                    else
                    {
                        strDescr += string.Format(Resources._from_placeholder0_Panel_placeholder1, _panelNames[_networkId][fromPanel], fromPanel);
                    }
                }
                else
                {
                    strDescr += string.Format( Resources._from_Panel_placeholder0, fromPanel);
                }

                return strDescr;
            }
        }

        private void InsertPanelData(PanelConfiguration configData)
        {
            lock (_panelNames)
            {
                // The shared maps get an entry per network on first sight, and both are written
                // under the same keys, so a key found in one can index the other.
                _networkId = configData.GetStruct<PanelFlash.SystemOptions>().NetworkId;
                _panelId = configData.GetStruct<PanelFlash.SystemOptions>().PanelId;
                var nd = configData.GetStruct<PanelFlash.NetworkDefinition>();
                if (!_panelNames.ContainsKey(_networkId))
                {
                    _panelNames.Add(_networkId, new Dictionary<int, string>());
                    _panelNetworks.Add(_networkId, new Dictionary<int, PanelFlash.NetworkDefinition>());
                }

                Name = configData.GetStruct<PanelFlash.SystemOptions>()?.PanelName ?? string.Empty;
                // Re-registering the same panel replaces its name and definition, so a reloaded
                // configuration updates the shared maps.
                if (!_panelNames[_networkId].ContainsKey(_panelId))
                {
                    _panelNames[_networkId].Add(_panelId, Name);
                    _panelNetworks[_networkId].Add(_panelId, nd);
                }
                else
                {
                    _panelNames[_networkId][_panelId] = Name;
                    _panelNetworks[_networkId][_panelId] = nd;
                }
            }
        }

        private string PanelTrouble(string leader, bool offNormal, int forPanel)
        {
            // Here is the panel detail.
            string strDescr = string.Empty;
            // _panelId is zero until a configuration has been inserted; until then only the number
            // of the reporting panel is shown.
            if (_panelId != 0)
            {
                if (offNormal)
                {
                    // Takes _lock and then, inside PanelTroubleDescription, _panelNames.
                    lock (_lock)
                    {
                        strDescr = leader + " " + PanelTroubleDescription(forPanel, _panelId);
                    }
                }
                else
                {
                    lock (_lock)
                    {
                        strDescr = string.Format(Resources.Placeholder0_Restored_placeholder1,
                            leader, PanelTroubleDescription(forPanel, _panelId));
                    }
                }
            }
            else
            {
                if (offNormal)
                {
                    strDescr = string.Format(Resources.Placeholder0_for_Panel_placeholder1, leader, forPanel.ToString((IFormatProvider) CultureInfo.InvariantCulture));
                }
                else
                {
                    strDescr = string.Format(Resources.Placeholder0_Restored_for_Panel_placeholder1, leader, forPanel.ToString((IFormatProvider) CultureInfo.InvariantCulture));
                }
            }

            return strDescr;
        }

        void IClientPanelConnection.OnEvent(ClientConnection c, Event e)
        {
            // Events are ignored while the panel is flagged invalid, and panel-status events never
            // become signals.
            if (_invalidPanel.State || e.Category == (int)EventCategoryEnum.GetPanelStatus)
            {
                // in case we receive events anyway for the otherwise disabled (i.e. version) details item
                return;
            }
            lock (_lock)
            {
                // Everything from here to RouteTo runs under _lock, so _nextTid and the refresh
                // state are read consistently.
                var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Signal, _nextTid++);
                SignalStruct s = tb.Message.Signal;
                // A missing id becomes an empty SignalId and an empty uri suffix.
                s.SignalId = e.DataItem.Id ?? string.Empty;
                string suri = AddressConvert.ToUri(e.DataItem.Id ?? string.Empty);
                if (suri == "SMKCTRLOVERRIDE")
                {
                    // magic suffix for UI console only, no need to send this along (also other servers might not like unknown suffix)
                    suri = string.Empty;
                }

                // An empty UtcTime keeps the local current time, and an unparsable one falls back
                // to it with an error logged.
                DateTime signalTime = DateTime.Now;
                if (e.UtcTime.Length != 0 && !DateTime.TryParse(e.UtcTime, out signalTime))
                {
                    signalTime = DateTime.Now;
                    _logging.Error("Event UtcTime field is empty");
                }

                // The time is labelled UTC whatever it was parsed as, so ToUniversalTime below
                // does not shift it; a year outside 2001 to 2100 is logged but the signal is still
                // sent.
                var utcSpecificTime = DateTime.SpecifyKind(signalTime, DateTimeKind.Utc);
                if (2000 >= utcSpecificTime.Year || utcSpecificTime.Year > 2100)
                {
                    _logging.Error($"Event year is invalid, year:{utcSpecificTime.Year}");
                }

                s.SignalTime = utcSpecificTime.ToUniversalTime();

                s.ObjectType = (uint)EventToObjectType(e);
                // Bits 16 to 23 of the object type give the instance type, which picks where the
                // object name comes from; other instance types leave ObjectName unset.
                uint instanceType = (s.ObjectType >> 16) & 0xFF;
                switch (instanceType)
                {
                    case ObjectTypes.NetworkHead.InstanceType:
                        s.ObjectName = e.PanelName ?? string.Empty;
                        break;
                    case ObjectTypes.NetworkDevice.InstanceType:
                        s.ObjectName = e.DataItem.PLink.Name ?? string.Empty;
                        break;
                    case ObjectTypes.NetworkPoint.InstanceType:
                        s.ObjectName = e.DataItem.PLink.Point.Name ?? string.Empty;
                        break;
                    case ObjectTypes.NetworkZone.InstanceType:
                        s.ObjectName = e.DataItem.Zone.Name ?? string.Empty;
                        break;
                }

                // Flag bits: 1 off-normal, 2 acknowledged at the panel, 4 walk test; e.g. Flags 5
                // gives OffNormal 1, PanelAck 0 and InWalkTest 1.
                s.OffNormal = (byte)((e.Flags & 1) != 0 ? 1 : 0);
                s.PanelAck = (byte)((e.Flags & 2) != 0 ? 1 : 0);
                s.InWalkTest = (byte)((e.Flags & 4) != 0 ? 1 : 0);
                // Only off-normal events take their name from the description, converted to Pascal
                // case.
                if (s.OffNormal != 0)
                {
                    s.SignalName = Str.ConvertToPascalCase(e.Description);
                }

                switch ((EventCategoryEnum)e.Category)
                {
                    // Panel Level Signals
                    case EventCategoryEnum.PanelTrouble:
                        switch ((EventPanelTroubleEnum)e.PnlTbl)
                        {
                            case EventPanelTroubleEnum.Fire:
                                {
                                    uint result = 0;
                                    // The id's characters from index 9 on are read as a 1-based
                                    // panel number, and its zero-based value becomes the panel
                                    // instance, e.g. a tail of "3" gives instance 2.
                                    uint.TryParse(e.DataItem.Id[9..], out result);
                                    s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.Panel, result - 1);
                                    break;
                                }
                            case EventPanelTroubleEnum.Earthquake:
                                s.SignalType = (uint)SignalTypeId.Earthquake;
                                break;
                            case EventPanelTroubleEnum.Service:
                                s.SignalType = (uint)SignalTypeId.FireService;
                                break;
                            case EventPanelTroubleEnum.Alarm:
                                s.SignalType = (uint)SignalTypeId.GeneralAlarm;
                                s.SignalName = "Alarm";
                                break;
                            case EventPanelTroubleEnum.Supervisory: // Names are defined by concatenation of point names for points with specified network device address
                                // Appending the network panel id keeps troubles about different
                                // panels apart as separate signals, and PanelTrouble names both
                                // the affected and the reporting panel.
                                if (e.DataItem.NwPid != 0)
                                {
                                    s.SignalId += " " + e.DataItem.NwPid.ToString((IFormatProvider) CultureInfo.InvariantCulture);
                                    s.SignalName = PanelTrouble("Panel Trouble", s.OffNormal != 0, e.DataItem.NwPid);
                                }

                                // Supervisory, revision and DACT troubles carry the panel trouble
                                // code itself as the System interface instance.
                                s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.System, (uint)e.PnlTbl);
                                break;
                            case EventPanelTroubleEnum.PanelNetworkRevision: // Names are defined by concatenation of point names for points with specified network device address
                                if (e.DataItem.NwPid != 0)
                                {
                                    s.SignalId += " " + e.DataItem.NwPid.ToString((IFormatProvider) CultureInfo.InvariantCulture);
                                    s.SignalName = PanelTrouble("Panel Revision Trouble", s.OffNormal != 0, e.DataItem.NwPid);
                                }

                                s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.System, (uint)e.PnlTbl);
                                break;
                            case EventPanelTroubleEnum.DACTReportFail: // Names are defined by concatenation of point names for points with specified network device address
                                if (e.DataItem.NwPid != 0)
                                {
                                    s.SignalId += " " + e.DataItem.NwPid.ToString((IFormatProvider) CultureInfo.InvariantCulture);
                                    s.SignalName = PanelTrouble("Panel DACT Reporting Trouble", s.OffNormal != 0, e.DataItem.NwPid);
                                }

                                s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.System, (uint)e.PnlTbl);
                                break;
                            case EventPanelTroubleEnum.SlcLinkConnectionTrouble:
                                s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.System, (uint)e.PnlTbl);
                                s.SignalName = string.Empty;
                                break;
                            default:
                                s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.System, (uint)e.PnlTbl);
                                break;
                        }

                        break;

                    // Device Level Signals
                    case EventCategoryEnum.PLinkTrouble:
                    {
                        // PLinkTbl 6 and 7 on a network-style id are remapped for the listed
                        // device types to zone signal types at a fixed base plus e1 minus 1, so e1
                        // equal to 1 gives the base itself; the name is blanked.
                        bool uniqtype = AddressConvert.ParseUniqueId(e.DataItem.Id!, out int cp, out int d, out int e1, out int p) == UniqueIdType.Network;
                        s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.PLink, (uint)e.DataItem.PLink.PLinkTbl);
                        if (uniqtype && (e.DataItem.PLink.PLinkTbl == 6 || e.DataItem.PLink.PLinkTbl == 7))
                        {
                            switch ((PanelFlash.PLinkDeviceType)(byte)cp)
                            {
                                case PanelFlash.PLinkDeviceType.AdvancedDigitalNotificationAppliance:
                                case PanelFlash.PLinkDeviceType.MS7528FF16:
                                case PanelFlash.PLinkDeviceType.MS7428FF16:
                                    s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.Zone, (uint)(33751041L + (e1 - 1)));
                                    s.SignalName = string.Empty;
                                    break;
                                case PanelFlash.PLinkDeviceType.TIM:
                                    s.SignalType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.Zone, (uint)(33751170L + (e1 - 1)));
                                    s.SignalName = string.Empty;
                                    break;
                            }
                        }

                        break;
                    }

                    case EventCategoryEnum.PointTrouble:
                        // Trouble code 17 marks a disable; turning it on clears the point's
                        // Trouble signal (uri without its first character) and records the id in
                        // _disableMask, and turning it off removes the id.
                        if (e.DataItem.PLink.Point.PointTrouble == 17)  // Disable
                        {
                            s.SignalType = (uint)SignalTypeId.Disabled;  // FLD MSG (enable/disable) sets this state
                            if (s.OffNormal != 0)
                            {
                                SendSignalClear(suri.Substring(1), false, SignalTypeId.Trouble, "");
                                _disableMask.Add(e.DataItem.Id);
                            }
                            else
                            {
                                _disableMask.Remove(e.DataItem.Id);
                            }
                        }
                        else
                        {
                            // Off-normal trouble for a point already disabled is dropped: no
                            // signal is routed and no fetch is triggered.
                            if (_disableMask.IsDisabled(e.DataItem.Id) && s.OffNormal != 0)
                            {
                                return;  // event for "disable" turned on will already have been received by virtue of being the coil that turned off the point
                            }

                            s.SignalType = (uint)SignalTypeId.Trouble;
                        }

                        break;

                    case EventCategoryEnum.TbEvent:
                        s.SignalType = (uint)SignalTypeId.Trouble;
                        break;

                    case EventCategoryEnum.ResetSilence:
                        s.SignalType = (uint)SignalTypeId.ResetSilence;
                        break;

                    case EventCategoryEnum.OverrideStatus:
                        // Smoke and FSAE override ids map to their override types with a blank
                        // name; any other override status is reported as Silence.
                        if (e.DataItem.Id == "OVERRIDE")
                        {
                            s.SignalName = string.Empty;
                            s.SignalType = (uint)SignalTypeId.PanelSmokeControlManualOverride;
                        }
                        else if (e.DataItem.Id == "FSAEOVERRIDE")
                        {
                            s.SignalName = string.Empty;
                            s.SignalType = (uint)SignalTypeId.PanelFsaeControlManualOverride;
                        }
                        else
                        {
                            s.SignalType = (uint)SignalTypeId.Silence;
                        }

                        break;

                    case EventCategoryEnum.ResetTb:
                        s.SignalType = (uint)SignalTypeId.Reset;
                        break;

                    case EventCategoryEnum.Silence:
                        s.SignalType = (uint)SignalTypeId.Silence;
                        break;

                    case EventCategoryEnum.AcknowledgeTb:
                        s.SignalType = (uint)SignalTypeId.Acknowledge;
                        break;

                    case EventCategoryEnum.City24Hour:
                        s.SignalType = (uint)SignalTypeId.City24Hr;
                        break;

                    case EventCategoryEnum.GroundFault:
                        s.SignalType = (uint)SignalTypeId.GroundFault;
                        break;

                    case EventCategoryEnum.Prealarm:
                        s.SignalType = (uint)SignalTypeId.Prealarm;
                        break;

                    case EventCategoryEnum.Supervisory:
                        s.SignalType = (uint)SignalTypeId.Supervisory;
                        break;

                    case EventCategoryEnum.KeyswitchDelayed:
                        s.SignalType = (uint)SignalTypeId.KeyswitchDelayed;
                        break;

                    case EventCategoryEnum.Reset:
                        s.SignalType = (uint)SignalTypeId.Reset;
                        break;

                    case EventCategoryEnum.SecondStageEnable:
                        s.SignalType = (uint)SignalTypeId.SecondStageEnable;
                        break;

                    case EventCategoryEnum.ClassxEnabled:
                        s.SignalType = (uint)SignalTypeId.ClassxEnabled;
                        break;

                    case EventCategoryEnum.RelayEnable:
                        s.SignalType = (uint)SignalTypeId.RelayEnable;
                        break;

                    case EventCategoryEnum.Active:
                        // Ids beginning "ZN" are zone inputs; for "ZN12-RELEASE" the index is 4
                        // and "12" parses, so the type becomes Release, while a non-numeric zone
                        // part such as "ZNA-RELEASE" keeps InputActivation.
                        if (e.DataItem.Id.AsSpan(0, 2).SequenceEqual("ZN"))
                        {
                            s.SignalType = (uint)SignalTypeId.InputActivation;

                            // Remove trailing -SignalType for Release/Prerelease
                            int index = e.DataItem.Id.IndexOf('-', 2);

                            if (index != -1 && int.TryParse(e.DataItem.Id.AsSpan(2, index - 2), out _))
                            {
                                if (e.DataItem.Id.AsSpan(index + 1).SequenceEqual("RELEASE"))
                                {
                                    s.SignalType = (uint)SignalTypeId.Release;
                                }
                                else if (e.DataItem.Id.AsSpan(index + 1).SequenceEqual("PRERELEASE"))
                                {
                                    s.SignalType = (uint)SignalTypeId.PreRelease;
                                }
                            }
                        }
                        else if (e.DataItem.Id == "PRERELEASECOUNT")
                        {
                            s.SignalType = (uint)SignalTypeId.ReleaseInfo;
                            // suri is cleared so the release-info signal comes from the panel's
                            // Uri alone.
                            suri = string.Empty;
                        }
                        else if (s.ObjectType == (uint)ObjectTypeId.Gts7118c || s.ObjectType == (uint)ObjectTypeId.Gts7118x)
                        {
                            s.SignalType = (uint)SignalTypeId.OutputActivation;
                        }
                        else
                        {
                            s.SignalType = (uint)SignalTypeId.InputActivation;
                        }

                        break;
                }

                var objtype = (ObjectTypeId)s.ObjectType;
                var siggtype = (SignalTypeId)s.SignalType;
                // Unknown types are logged; an unknown signal type also raises the unknown-message
                // signal, but the event is still routed.
                _logging.ErrorIf(objtype != 0u && ObjectTypes.Get(objtype).TypeId == 0u, $"Received unknown object type {objtype}");
                _logging.ErrorIf(SignalTypes.Get(siggtype).TypeId == 0u, "Signal type could not be determined");
                if (SignalTypes.Get(siggtype).TypeId == 0u)
                {
                    SendUnknownXml();
                }

                tb.Source = Uri + suri;
                tb.Dest = _refreshRoutingInfo != null && _currentStatus?.IsFinished() == false
                    ? _refreshRoutingInfo.Source
                    : "/*";

                // Called before sending, so the pending status counts this event.
                _currentStatus?.OnEvent();
                tb.Close();
                RouteTo(tb.Buffer, Router.EventPriority);

                // These categories schedule a DB version check for the next Service pass, at most
                // once per uri every five minutes.
                switch ((EventCategoryEnum)e.Category)
                {
                    case EventCategoryEnum.TbEvent:
                    case EventCategoryEnum.OverrideStatus:
                    case EventCategoryEnum.Silence:
                    case EventCategoryEnum.AcknowledgeTb:
                    case EventCategoryEnum.Reset:
                        FetchImmediately(Uri + suri);
                        break;
                }
            }
        }

        void IClientPanelConnection.OnSmokeMask(ClientConnection connection, string id, List<int> zones)
        {
            if (_invalidPanel.State)
            {
                return;
            }

            // A mask message is always processed; coil messages need a stored mask, because the
            // mask lists the zones to report.
            if (_smokeZoneMask != null || id == "MASK")  // if we didn't get a mask, then we can't react to this (or clear it if we had one)
            {
                SignalTypeId signalType;
                switch (id)
                {
                    case "MASK":
                        // An empty mask keeps the previous one, and the mask message itself
                        // produces no signals.
                        if (zones.Count != 0)
                        {
                            _smokeZoneMask = zones;
                        }

                        signalType = default;  // meaningless (none) coil state
                        break;
                    case "SMKCTRLPROOF":
                        signalType = SignalTypeId.PanelZoneBasedSmokeControlOpenOnStatusInput;
                        break;
                    case "SMKCTRLONLED":
                        signalType = SignalTypeId.ControlLedOn;
                        break;
                    case "SMKCTRLOFFLED":
                        signalType = SignalTypeId.ControlLedOff;
                        break;
                    case "SMKCTRLNORMAL":
                        signalType = SignalTypeId.PanelZoneBasedSmokeControlNormalIndicator;
                        break;
                    case "SMKCTRLONOVERRIDE":
                        signalType = SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOn;
                        break;
                    case "SMKCTRLOFFOVERRIDE":
                        signalType = SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOff;
                        break;
                    case "SMKCTRLAUTO":
                        signalType = SignalTypeId.PanelZoneBasedSmokeControlManualAuto;
                        break;
                    default:
                        signalType = default;  // unknown coil state
                        break;
                }

                // One signal per masked zone; PanelAck marks the zones named in this message.
                if (signalType != default(SignalTypeId))
                {
                    var now = DateTime.UtcNow.ToUniversalTime();
                    using IEnumerator<int> e = zones.GetEnumerator();
                    // Merge walk: the enumerator advances only on a match, so zones must appear in
                    // the same order as the mask; e.g. mask [1,2,3] with zones [2,3] gives
                    // PanelAck 0, 1, 1.
                    bool more = e.MoveNext();
                    foreach (int sm in _smokeZoneMask)
                    {
                        // The lock is taken per zone, so other signals may interleave between
                        // zones.
                        lock (_lock)
                        {
                            var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Signal, _nextTid++);
                            SignalStruct s = tb.Message.Signal;
                            // The id "ZN<zone>-<coil>" is turned into the per-zone uri appended to
                            // the panel's Uri.
                            s.SignalId = $"ZN{sm}-{id}";
                            string uri = AddressConvert.ToUri(s.SignalId);
                            s.SignalTime = now;
                            s.ObjectType = NetworkIdentifier.Create(NetworkTypeId.Fenrevel, ObjectTypes.NetworkZone.InstanceType, 0);
                            s.ObjectName = string.Empty;
                            s.PanelAck = (byte)(more && e.Current == sm ? 1 : 0);
                            s.OffNormal = 0;
                            s.InWalkTest = 0;
                            s.SignalName = string.Empty;
                            s.SignalType = (uint)signalType;
                            tb.Source = Uri + uri;
                            tb.Dest = _refreshRoutingInfo != null && _currentStatus?.IsFinished() == false
                                ? _refreshRoutingInfo.Source
                                : "/*";

                            _currentStatus?.OnEvent();
                            tb.Close();
                            RouteTo(tb.Buffer, Router.EventPriority);
                        }

                        if (more && e.Current == sm)
                        {
                            more = e.MoveNext();
                        }
                    }
                }
            }
        }

        void IClientPanelConnection.OnSilenceState(ClientConnection c, SilenceState s)
        {
            if (_invalidPanel.State)
            {
                return;
            }

            lock (_lock)
            {
                var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Signal, _nextTid++);
                SignalStruct signal = tb.Message.Signal;
                signal.SignalTime = DateTime.Now.ToUniversalTime();
                signal.ObjectType = (uint)PanelSerialNumber.GetDeviceType(c.SerialNumber);
                signal.ObjectName = c.PanelName ?? string.Empty;
                signal.SignalType = (uint)SignalTypeId.Silence;
                // Partial and full silence are off-normal and marked acknowledged; Unsilenced
                // clears both and has an empty name; unlisted states are named "Full".
                signal.OffNormal = (byte)(s != SilenceState.Unsilenced ? 1 : 0);
                signal.PanelAck = signal.OffNormal;
                switch (s)
                {
                    case SilenceState.Unsilenced: signal.SignalName = string.Empty; break;
                    case SilenceState.Partial: signal.SignalName = "Partial"; break;
                    case SilenceState.Full:  // fallthrough
                    default: signal.SignalName = "Full"; break;
                }

                tb.Source = Uri;
                tb.Dest = "/*";
                tb.Close();
                RouteTo(tb.Buffer, Router.EventPriority);
            }
        }

        void IClientPanelConnection.OnResound24Hour(ClientConnection c)
        {
            if (_invalidPanel.State)
            {
                return;
            }

            lock (_lock)
            {
                var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Signal, _nextTid++);
                SignalStruct s = tb.Message.Signal;
                s.SignalTime = DateTime.Now.ToUniversalTime();
                s.ObjectType = (uint)PanelSerialNumber.GetDeviceType(c.SerialNumber);
                s.ObjectName = c.PanelName;
                // Each resound is a new off-normal, unacknowledged signal, broadcast to every
                // route.
                s.SignalType = (uint)SignalTypeId.AuxiliaryIfMinusToPlus;
                s.OffNormal = 1;
                s.PanelAck = 0;
                s.SignalName = string.Empty;
                tb.Source = Uri;
                tb.Dest = "/*";
                tb.Close();
                RouteTo(tb.Buffer, Router.EventPriority);
            }
        }

        void IClientPanelConnection.OnRefreshEnd()
        {
            // Forwarded from the connection so a pending current-status request can complete.
            _currentStatus?.OnRefreshEnd();
        }

        void IClientPanelConnection.OnHeartbeat(ClientConnection c, string pserial)
        {
            // Without server IPA support, an IPA or IPX heartbeat closes the route: IsIPA is
            // cleared so Close's guard lets it stop the connection, then set so later Open and
            // Close calls skip it and the online signal explains why.
            if (!LocalServerRoute.HasIpaSupport)
            {
                if (pserial[..3] == "IPA" || pserial[..3] == "IPX")
                {
                    IsIPA = false;
                    Close();
                    IsIPA = true;
                    return;
                }
            }

            lock (_lock)
            {
                string verifySerial = pserial;
                if (pserial.Length > 2 && pserial[2] == 'X')    // X is std substitution char with IP panels
                {
                    verifySerial = pserial[..2] + "A" + pserial[3..];
                }

                // e.g. "IPX1234" is checked as "IPA1234" against the Uri without its first
                // character, and an empty Uri counts as a mismatch; sent only on change, since
                // always is false.
                SendSerialNumberMismatch(Uri.Length == 0 || verifySerial != Uri[1..], false, c.PanelName, null);
            }
        }

        void IClientPanelConnection.OnVersion(ClientConnection c, string version)
        {
            lock (_lock)
            {
                // A received version clears invalid-panel and hoistway trouble, each only if it
                // was set.
                _version = version;
                SendInvalidPanel(false, false, c.PanelName, null);
                SendInvalidPanelWithoutHoistway(false, false, c.PanelName, null);
            }
        }

        void IClientPanelConnection.OnDBVersion(ClientConnection connection, string version)
        {
            lock (_lock)
            {
                // A signature that differs from the stored one, or no database on disk, leads to a
                // full download; the local file is erased first only when its own version also
                // differs.
                if (_versionStore.Get(Uri) != version || !_panelConnection.HasDb())
                {
                    if (_panelConnection.DbVersion() != version)
                    {
                        _panelConnection.EraseDb();          // Database is invalid, we should erase it,
                    }

                    DbFetch(true);
                }
                else
                {
                    // Unchanged database: only the sensitivity part is fetched, and a broadcast is
                    // queued while online.
                    DbFetch(false);
                    if (Online)
                    {
                        QueueBroadcastUpdate();
                    }
                }
            }
        }

        void IClientPanelConnection.OnCmdResponse(ClientConnection c, uint tid, uint error, string text)
        {
            ProtocolBuffer msg = null;
            lock (_tidList)
            {
                // Unknown ids, such as ones already released by ReleaseTids, are ignored.
                if (_tidList.TryGetValue((ushort)tid, out TidElem te))
                {
                    msg = te.Message;
                    _tidList.Remove((ushort)tid);
                }
            }

            if (msg != null)
            {
                // The error code and text from the panel are not examined; a matched transaction
                // is answered RT_OK.
                SendCommandResponse(msg, CommandResponseStruct.ResponseTypeEnum.RT_OK, Router.UIPriority);
            }
        }

        void IClientPanelConnection.OnRemoteData(ClientConnection c, RemoteData data)
        {
            // _panelConnection is the lock for _remoteUri, shared with RemoteMode, RemoteKeypress
            // and StopRemoteData.
            lock (_panelConnection)
            {
                // Panel display and LED states are forwarded only to the current remote-mode
                // holder.
                if (_remoteUri != null)
                {
                    var tb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.AsyncRemoteData, _nextTid++);
                    AsyncRemoteDataStruct s = tb.Message.AsyncRemoteData;
                    s.PanelSerialNumber = _panelConnection.SerialNumber;
                    s.Lcd = data.Lcd;
                    s.Sil = (AsyncRemoteDataStruct.LedStateEnum)data.Sil;
                    s.Sup = (AsyncRemoteDataStruct.LedStateEnum)data.Sup;
                    s.Alm = (AsyncRemoteDataStruct.LedStateEnum)data.Alm;
                    s.Pwr = (AsyncRemoteDataStruct.LedStateEnum)data.Pwr;
                    s.Rel = (AsyncRemoteDataStruct.LedStateEnum)data.Rel;
                    s.Trb = (AsyncRemoteDataStruct.LedStateEnum)data.Trb;
                    s.Pre = (AsyncRemoteDataStruct.LedStateEnum)data.Pre;
                    s.Eth = (AsyncRemoteDataStruct.LedStateEnum)data.Eth;
                    s.Pzt = (AsyncRemoteDataStruct.LedStateEnum)data.Pzt;
                    tb.Source = Uri;
                    tb.Dest = _remoteUri;
                    tb.Close();
                    // A failed route to the holder ends the remote session.
                    if (!RouteTo(tb.Buffer, Router.UIPriority))
                    {
                        StopRemoteData();      // Crash this faulty route
                    }
                }
            }
        }

        void IClientPanelConnection.OnOverflow(ClientConnection connection)
        {
            LocalServerRoute.RouterInstance.SignalRequest.SignalOnlineHook(this, true);  // this shouldn't happen (all panels support this), but we shouldn't get an exception either
        }

        /// <summary>
        /// The TFTP, central-station, panel-status, SNTP, walk-test and commissioning callbacks
        /// below have no effect on this route.
        /// </summary>
        void IClientPanelConnection.OnTftpData(ClientConnection connection, uint block, byte[] data, bool needsAck)
        {
        }

        void IClientPanelConnection.OnTftpDataAck(ClientConnection connection, uint block)
        {
        }

        void IClientPanelConnection.OnTftpHeader(ClientConnection connection, byte[] data)
        {
        }

        void IClientPanelConnection.OnTftpDone(ClientConnection connection)
        {
        }

        void IClientPanelConnection.OnTftpAbort(ClientConnection connection, string reason)
        {
        }

        void IClientPanelConnection.OnCsCID(ClientConnection connection, string cid)
        {
        }

        void IClientPanelConnection.OnCsSIA(ClientConnection connection, string sia)
        {
        }

        void IClientPanelConnection.OnCsTransportMessage(ClientConnection connection, bool begin)
        {
        }

        void IClientPanelConnection.OnPanelStatus(ClientConnection connection, uint utid, string name, string serialNumber, string versionId, uint dbVersion, uint lastEventSequence, uint rennoVexStatus)
        {
        }

        void IClientPanelConnection.OnSntp(ClientConnection connection, NtpHeader request)
        {
        }

        void IClientPanelConnection.OnWalktest(ClientConnection connection, uint utid, uint flags, uint duration)
        {
        }

        void IClientPanelConnection.OnCommission(ClientConnection connection, uint utid, uint duration)
        {
        }

        void IClientPanelConnection.OnCommissionTimer(ClientConnection connection, uint duration)
        {
        }

        void IClientPanelConnection.OnUnknownXml(ClientConnection connection, XmlElement msg)
        {
            // Unrecognized XML from the panel raises the same unknown-message signal that OnEvent
            // raises for an unknown signal type.
            SendUnknownXml();
        }

        private CommandResponseStruct.ResponseTypeEnum RemoteMode(string source, bool enable, bool unlimited)
        {
            lock (_panelConnection)
            {
                if (!Online)
                {
                    return CommandResponseStruct.ResponseTypeEnum.RT_ERROR;
                }

                // One holder at a time: the holder, or anyone when there is none, may switch
                // remote mode; with client A holding it, B gets RT_IN_REMOTE until A disables it.
                if (_remoteUri == source || _remoteUri == null)
                {
                    if (enable)
                    {
                        _remoteUri = source;
                        // unlimited selects between the Unlimited and Limited panel remote modes.
                        _panelConnection.RemoteOn(unlimited ? Fenrevel.Panels.Common.RemoteMode.Unlimited : Fenrevel.Panels.Common.RemoteMode.Limited);
                    }
                    else
                    {
                        _remoteUri = null;
                        _panelConnection.RemoteOff();
                    }

                    return CommandResponseStruct.ResponseTypeEnum.RT_OK;
                }

                return CommandResponseStruct.ResponseTypeEnum.RT_IN_REMOTE;
            }
        }

        private CommandResponseStruct.ResponseTypeEnum RemoteKeypress(string source, char key)
        {
            lock (_panelConnection)
            {
                if (!Online)
                {
                    return CommandResponseStruct.ResponseTypeEnum.RT_ERROR;
                }

                // Keys are accepted only from the holder; other clients get RT_IN_REMOTE, and with
                // no holder the answer is RT_NOT_IN_REMOTE.
                if (_remoteUri != null)
                {
                    if (_remoteUri == source)
                    {
                        _panelConnection.Keypress(key);
                        return CommandResponseStruct.ResponseTypeEnum.RT_OK;
                    }

                    return CommandResponseStruct.ResponseTypeEnum.RT_IN_REMOTE;
                }

                return CommandResponseStruct.ResponseTypeEnum.RT_NOT_IN_REMOTE;
            }
        }

        private void StopRemoteData()
        {
            lock (_panelConnection)
            {
                if (_remoteUri != null)
                {
                    _remoteUri = null;
                    // RemoteOff is sent only while online; offline, the session is just forgotten
                    // locally.
                    if (Online)
                    {
                        _panelConnection.RemoteOff();
                    }
                }
            }
        }

        private void SendLoginTrouble(bool state, string name, RoutingInfo routingInfo)
        {
            lock (_lock)
            {
                // Sent on every call with no change check; OnLoginResponse does that check itself
                // before calling.
                SendSignal(string.Empty, PanelSerialNumber.GetDeviceType(_panelConnection.SerialNumber), name, SignalTypeId.LoginFailed, string.Empty,
                    !state ? Resources.Server_logged_into_panel : Resources.Server_unable_to_log_into_panel_Check_user_code, state, _loginFailure.Time, routingInfo);
            }
        }

        private void SendInvalidPanel(bool state, bool always, string name, RoutingInfo routingInfo)
        {
            // Pattern shared by the Send helpers below: always forces a send, otherwise only a
            // change sends; the flag is updated before the signal, whose text and off-normal
            // follow the new state.
            if (always || state != _invalidPanel.State)
            {
                _invalidPanel.State = state;
                lock (_lock)
                {
                    SendSignal(string.Empty, PanelSerialNumber.GetDeviceType(_panelConnection.SerialNumber), name, SignalTypeId.InvalidPanel, string.Empty,
                        !_invalidPanel.State ? Resources.Supported_Panel : Resources.Unsupported_Version_or_Panel, _invalidPanel.State, _invalidPanel.Time, routingInfo);
                }
            }
        }

        private void SendInvalidPanelWithoutHoistway(bool state, bool always, string name, RoutingInfo routingInfo)
        {
            if (always || state != _invalidHoistwayPanel.State)
            {
                _invalidHoistwayPanel.State = state;
                lock (_lock)
                {
                    // Uses the InvalidPanel signal type with hoistway-specific text, so it shares
                    // that type with SendInvalidPanel.
                    SendSignal(string.Empty, PanelSerialNumber.GetDeviceType(_panelConnection.SerialNumber), name, SignalTypeId.InvalidPanel, string.Empty,
                        !_invalidHoistwayPanel.State ? Resources.Supported_Panel : Resources.Panel_requires_upgrade_to_support_hoistway_light_control_, _invalidHoistwayPanel.State, _invalidHoistwayPanel.Time, routingInfo);
                }
            }
        }

        private void SendInvalidRemoteUserOrPassword(bool state, bool always, string name, RoutingInfo routingInfo)
        {
            if (always || state != _invalidRemoteUserOrPassword.State)
            {
                _invalidRemoteUserOrPassword.State = state;
                lock (_lock)
                {
                    SendSignal(string.Empty, PanelSerialNumber.GetDeviceType(_panelConnection.SerialNumber), name, SignalTypeId.RemoteUserOrPasswordInvalid, string.Empty,
                        !_invalidRemoteUserOrPassword.State ? Resources.Remote_user_password_is_acceptable : Resources.Invalid_Remote_User_Or_Password, _invalidRemoteUserOrPassword.State, _invalidRemoteUserOrPassword.Time, routingInfo);
                }
            }
        }

        private void SendSerialNumberMismatch(bool state, bool always, string name, RoutingInfo routingInfo)
        {
            if (always || state != _serialNumberMismatch.State)
            {
                _serialNumberMismatch.State = state;
                lock (_lock)
                {
                    SendSignal(string.Empty, PanelSerialNumber.GetDeviceType(_panelConnection.SerialNumber), name, SignalTypeId.SerialNumberMismatch, string.Empty,
                        !_serialNumberMismatch.State ? Resources.Serial_Number_OK : Resources.Serial_Number_Mismatch, _serialNumberMismatch.State, _serialNumberMismatch.Time, routingInfo);
                }
            }
        }

        /* TFTP */

        private void TftpResult(bool ok, bool config)
        {
            // Success resets the counter; only a success that ends TFTP trouble (counter at zero)
            // records the time and sends the restored signal.
            if (ok)
            {
                if (_tftpOnline == 0)
                {
                    _tftpOnlineChanged = true;
                    _tftpOnlineTime = DateTime.Now;
                    _tftpOnline = TftpOfflineTries;
                    SendTftpOnline(Online, null);
                }
                else
                {
                    _tftpOnline = TftpOfflineTries;
                }
            }
            else
            {
                if (config)
                {
                    // A failed configuration download writes "0" as the stored signature for this
                    // Uri.
                    _versionStore.MakeValid(Uri, "0");     // Persist invalidation in case user doesn't save
                }

                // Failures decrement down to zero and stop there; the step to zero sends the
                // trouble signal, so from 2, two consecutive failures raise it.
                if (_tftpOnline != 0)
                {
                    if (--_tftpOnline == 0)
                    {
                        _tftpOnlineChanged = true;
                        _tftpOnlineTime = DateTime.Now;
                        SendTftpOnline(Online, null);
                    }
                }
            }
        }

        // Either check the DB version or fetch the DB (not an interruptable state machine, but it doesn't need to be
        void ITftpSequencer.DbFetchInternal(bool fullDB)
        {
            // Nothing is fetched while offline or while LocalServerRoute reports TFTP as aborted.
            if (Online && !LocalServerRoute.IsTftpAborted)
            {
                TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
                {
                    // RunningTftp covers both downloads, so DbFetchTask does not request a version
                    // in between.
                    RunningTftp = true;
                    if (fullDB)  // When the Version changes
                    {
                        PanelConfiguration d;
                        d = await _panelConnection.LoadDb(_remoteUser, _remotePassword, true, _cancellationTokenSource.Token);
                        TftpResult(d != null, true);

                        if (d != null)
                        {
                            // Dropping the cached configuration makes PanelData reload on next
                            // access, and the queued broadcast compares the new version.
                            PanelData = null;  // Invalidate
                            QueueBroadcastUpdate();
                        }
                    }

                    // Fetch Sensitivity file. We don't know how to parse the new panel DSDB
                    if (_panelConnection.SerialNumber.Length > 5 && _panelConnection.SerialNumber[..GtsaPrefix.Length] != GtsaPrefix)
                    {
                        DSDB sensitivityDb = await _panelConnection.LoadSensitivity(_remoteUser, _remotePassword, _cancellationTokenSource.Token);
                        TftpResult(sensitivityDb != null, false);
                        if (sensitivityDb != null)
                        {
                            // Replaced only on success; a failed download keeps the previous
                            // sensitivity data.
                            _dsData = sensitivityDb;
                        }
                    }

                    RunningTftp = false;
                }), Exiter);
            }
        }

        private void QueueBroadcastUpdate()
        {
            LocalServerRoute.QueueBroadcast(this);
        }

        public void SendBroadcastUpdate()
        {
            var p = PanelData;
            if (p != null)
            {
                // The configuration's database version is compared with the stored signature; a
                // mismatch or a changed cloud blob hash triggers a full rebroadcast.
                ushort objectListInstance = p.GetStruct<PanelFlash.SystemOptions>().DatabaseVersion;
                string dbVersion = objectListInstance.ToString(CultureInfo.InvariantCulture);
                bool changed = !_versionStore.IsValid(Uri, dbVersion);
                bool cloudChanged = LocalServerRoute.CloudTestBlobHash(Uri, PanelCloudBlobHash);

                // The cloud receives the current signature and blob hash whether or not anything
                // changed.
                LocalServerRoute.CloudSendVersion(Uri, DBSignature, PanelCloudBlobHash);

                if (changed || cloudChanged)
                {
                    Name = p.GetStruct<PanelFlash.SystemOptions>()?.PanelName ?? string.Empty;
                    LocalServerRoute.CallOnDescriptionLoad(Uri[1..], p.GetStruct<PanelFlash.SystemOptions>()?.PanelName);
                    BroadcastConfigData();
                    // The signature is stored only after broadcasting and only for a version
                    // change; a cloud-hash change alone leaves it as it was.
                    if (changed)
                    {
                        _versionStore.MakeValid(Uri, dbVersion);
                    }
                }
            }
        }

        private void DbFetch(bool fullDB)
        {
            if (!LocalServerRoute.IsTftpAborted)
            {
                // The sequencer receives this route and the fullDB flag; DbFetchInternal, the
                // ITftpSequencer member, performs the transfer.
                LocalServerRoute.TftpSequencer.Add(this, fullDB);
            }
        }

        private void DbFetchTask()
        {
            // Check for new version
            if (!RunningTftp)
            {
                // Only asks the panel for its DB version; the answer arrives in OnDBVersion, which
                // queues the actual fetch.
                _panelConnection.RequestDBVersion(_nextTid++);
            }
        }

        private void FetchImmediately(string uri)
        {
            lock (_recentSensitivityFetchPoints)
            {
                // Only the first event for a uri within five minutes sets the immediate flag;
                // later ones are ignored until Service ages the entry out.
                if (!_recentSensitivityFetchPoints.ContainsKey(uri))
                {
                    var timer = new Stopwatch();
                    timer.Restart();
                    _recentSensitivityFetchPoints.Add(uri, timer);
                    _dbFetchImmediately = true;
                }
            }
        }

        private void ReleaseTids()
        {
            var deadTids = new List<KeyValuePair<ushort, TidElem>>();
            // Finished entries are gathered and removed under _tidList, then answered RT_ERROR
            // after that lock is released, so _lock in SendCommandResponse is never taken while
            // _tidList is held.
            lock (_tidList)
            {
                foreach (var kvp in _tidList)
                {
                    if (kvp.Value.IsDone)
                    {
                        deadTids.Add(kvp);
                    }
                }

                foreach (KeyValuePair<ushort, TidElem> tid in deadTids)
                {
                    _tidList.Remove(tid.Key);
                }
            }

            foreach (var kvp in deadTids)
            {
                SendCommandResponse(kvp.Value.Message, CommandResponseStruct.ResponseTypeEnum.RT_ERROR, Router.UIPriority);
            }
        }

        private ObjectTypeId EventToObjectType(Event e)
        {
            ObjectTypeId ret = default;
            // The kind of unique id decides where the object type comes from; a missing id is
            // parsed as an empty string.
            UniqueIdType elemType = AddressConvert.ParseUniqueId(e.DataItem.Id ?? string.Empty, out int network, out int pLink, out int zone, out int pad);

            switch (elemType)
            {
                case UniqueIdType.Panel:
                case UniqueIdType.Network:
                    ret = (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, InterfaceTypes.Panel, (uint)network);
                    break;

                case UniqueIdType.PLinkModule:
                    // Point type and function codes from the event take precedence; -1 in either
                    // means unknown, and the type is then looked up in the configuration.
                    if (e.DataItem.PLink.Point.PointType != -1 && e.DataItem.PLink.Point.PointFunction != -1)
                    {
                        ret = PanelDataFormatter.GetPointObjectTypeFromCodes((PanelFlash.PadDevicePointType)e.DataItem.PLink.Point.PointType,
                                                                      (PanelFlash.PadDevicePointFunction)e.DataItem.PLink.Point.PointFunction);
                    }
                    else
                    {
                        bool lockTaken = false;
                        try
                        {
                            Monitor.Enter(_lock, ref lockTaken);
                            var f = new PanelDataFormatter(PanelData, null, null);
                            // Module lookups pass -1 in the place where a point lookup passes pad.
                            ret = f.GetPointObjectType((PanelFlash.PLinkDeviceType)network, pLink, zone, -1);
                        }
                        finally
                        {
                            if (lockTaken)
                            {
                                Monitor.Exit(_lock);
                            }
                        }
                    }

                    break;

                case UniqueIdType.Point:
                    if (e.DataItem.PLink.Point.PointType != -1 && e.DataItem.PLink.Point.PointFunction != -1)
                    {
                        ret = PanelDataFormatter.GetPointObjectTypeFromCodes((PanelFlash.PadDevicePointType)e.DataItem.PLink.Point.PointType,
                                                                      (PanelFlash.PadDevicePointFunction)e.DataItem.PLink.Point.PointFunction);
                    }
                    else
                    {
                        bool lockTaken = false;
                        try
                        {
                            Monitor.Enter(_lock, ref lockTaken);
                            var f = new PanelDataFormatter(PanelData, null, null);
                            ret = f.GetPointObjectType((PanelFlash.PLinkDeviceType)network, pLink, zone, pad);
                        }
                        finally
                        {
                            if (lockTaken)
                            {
                                Monitor.Exit(_lock);
                            }
                        }
                    }

                    break;

                case UniqueIdType.Zone:
                    bool lockTaken1 = false;
                    try
                    {
                        Monitor.Enter(_lock, ref lockTaken1);
                        var f = new PanelDataFormatter(PanelData, null, null);
                        ret = f.GetZoneObjectTypeId(zone);
                    }
                    finally
                    {
                        if (lockTaken1)
                        {
                            Monitor.Exit(_lock);
                        }
                    }
                    break;
                default:
                    // Any other kind of id is typed from the panel serial carried in the event.
                    ret = PanelSerialNumber.GetDeviceType(e.PanelSerial);
                    break;
            }

            return ret;
        }
    }
}
