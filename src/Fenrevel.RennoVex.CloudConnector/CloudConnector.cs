/*
 * Links an application to a cloud message broker through an MQTT client, using a background worker
 * thread driven by a state machine. The states connect, then register or announce, then run with
 * periodic heartbeats, and after any failure tear down, wait and reconnect. Application threads
 * call Send, which queues work for the worker. On the worker thread, outbound data goes through
 * one AppMessageQueue per destination, and inbound broker data passes through the inbound and
 * outbound message managers. Results go back through _applicationQueue, so the application must
 * call Service regularly to receive Message and OnlineChanged callbacks and to flush deferred
 * saves. Token, host, queue name and properties persist in a hashed XML file whose token is
 * machine-encrypted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Fenrevel.Core.App;
using Fenrevel.Licensing.Cryptography;
using Fenrevel.Localization;
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Start must be called for any traffic to flow, and Stop or Dispose ends the worker thread and
/// writes any pending configuration change.
/// </summary>
public sealed class CloudConnector : IDisposable
{
    /// <summary>
    /// These timeouts are in seconds and are multiplied by 1000 where they are compared with
    /// Stopwatch milliseconds, so 30 becomes 30000 ms.
    /// </summary>
    private const int HeartbeatTimeout = 30;
    private const int InboundMessageTimeout = 60;
    private const int SaveTimeout = 1;
    private const int DefaultTimeout = 10;

    private const string ConfigFileName = "cloudConnector.dat";
    private const string LocalToken = "local";

    /// <summary>
    /// Guards _propertySet and the Service and Stop paths, which write the configuration file from
    /// the property set.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// These delegates are assigned once in Init and reused for every ServiceQueue entry, so no new
    /// delegate is created per message.
    /// </summary>
    private ServiceQueue.ServiceQueueCallback _appMessage;
    private ServiceQueue.ServiceQueueCallback _appOnlineChange;
    private readonly string _defaultDataPath = ProductTypes.Get(ProductTypeId.RennoVexServer).DataPath;
    private readonly uint _objectType;
    private readonly Dictionary<string, string> _propertySet = new();
    /// <summary>
    /// While this is running, a change is waiting to be written; Service or Stop writes it once it
    /// has run for at least one second.
    /// </summary>
    private readonly Stopwatch _saveTimeout = new();
    /// <summary>
    /// Shared by the WaitInitial, WaitRegistration and WaitError states; each state that enters a
    /// wait restarts it first.
    /// </summary>
    private readonly Stopwatch _waitTimeout = new();

    /// <summary>
    /// Started in Init, so the first heartbeat in Run goes out once 30 seconds have passed since
    /// construction.
    /// </summary>
    private readonly Stopwatch _heartbeatTimeout = new();
    private readonly Stopwatch _inboundMessageTimeout = new();

    /// <summary>
    /// Carries send requests from application threads to the worker thread, which drains it on each
    /// loop pass.
    /// </summary>
    private readonly ServiceQueue _workerQueue = new();

    /// <summary>
    /// Carries incoming messages and online changes from the worker to whichever thread calls
    /// Service.
    /// </summary>
    private readonly ServiceQueue _applicationQueue = new();

    /// <summary>
    /// One queue per destination name, created on first send and removed once it holds no pending
    /// messages.
    /// </summary>
    private readonly Dictionary<string, AppMessageQueue> _messageQueueSet = new();

    /// <summary>
    /// Built with manual polling, so handlers run only when the worker loop calls
    /// _workerState.Service; the wait states rely on this repeated polling to notice their
    /// timeouts.
    /// </summary>
    private readonly StateMachine<WorkerState> _workerState = new(WorkerState.Initial, StateMachine<WorkerState>.ManualPoll);

    private readonly OutboundMessageManager _outboundMessageManager = new();
    private readonly InboundMessageManager _inboundMessageManager = new();

    private string _configFile;
    private string _dataPath;

    private string _host = string.Empty;
    /// <summary>
    /// When true, DeferredSave writes LocalQueueName into the file as the address element; names
    /// supplied by a constructor are not stored.
    /// </summary>
    private bool _localQueueNameFromFile;

    private string _name = string.Empty;
    /// <summary>
    /// Never 0 when handed out: Init avoids 0 at the start and NextTid skips 0 on wraparound.
    /// </summary>
    private uint _nextTid;
    /// <summary>
    /// Starts true, but the first assignment to Online always raises OnlineChanged because
    /// _onlineInitialized is still false.
    /// </summary>
    private bool _online = true;
    private bool _onlineInitialized;
    private MqttClient _client;

    private string _token = string.Empty;
    private ServiceQueue.ServiceQueueCallback _workerSend;
    private IApplicationExit _exiter = new DefaultExiter();
    private Thread _workerThread;
    private bool _workerRunning;

    /// <summary>
    /// Uses the local token and the telemetry queue as its own queue name, so WorkerInitial goes
    /// straight to StartRun without sending anything. The configuration file is not loaded.
    /// </summary>
    public CloudConnector()
    {
        _token = LocalToken;
        LocalQueueName = CloudConnectorConfig.TelemetryQueueName();

        Init(false, 0);
    }

    /// <summary>
    /// Local token with an explicit queue name; WorkerInitial then sends one message to the
    /// telemetry queue and waits for it to be delivered.
    /// </summary>
    public CloudConnector(string localQueueName)
    {
        _token = LocalToken;
        LocalQueueName = localQueueName;

        Init(false, 0);
    }

    /// <summary>
    /// The only constructor that loads the configuration file and can generate a queue name;
    /// credentials are kept in their encrypted form and decrypted only when needed.
    /// </summary>
    public CloudConnector(string userName, string password, ProductTypeId productType, uint featureLevel, string name)
    {
        UserName = userName;
        Password = password;
        FeatureLevel = featureLevel;
        _name = name;

        var pt = ProductTypes.Get(productType);
        // A product type that is not found, or has Id 0, gets a folder under the root data path
        // named after the enum value.
        if (pt is { Id: not 0 })
        {
            _dataPath = pt?.DataPath;
        }
        else
        {
            _dataPath = Path.Combine(ProductTypes.RootDataPath, productType.ToString());
        }

        // 0 when the product type is not known; this value is sent as the object type in
        // registration and info messages.
        _objectType = (uint)(pt?.ToObjectType().TypeId ?? 0);
        Init(true, productType);
    }

    /// <summary>
    /// True within 60 seconds of the last restart. Before any restart the stopwatch has not run, so
    /// elapsed is 0 and this reports true.
    /// </summary>
    public bool IsRecentInboundMessage => _inboundMessageTimeout.ElapsedMilliseconds < 1000 * InboundMessageTimeout;

    public uint FeatureLevel { get; set; }

    public string LocalQueueName { get; private set; } = string.Empty;

    public string UserName { get; } = string.Empty;

    public string Password { get; } = string.Empty;

    public string ConfigurationTrouble { get; private set; } = string.Empty;

    /// <summary>
    /// Returns a copy taken under the lock, so callers can enumerate it while the worker or Load
    /// changes the original.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> PropertySetEnumerable
    {
        get
        {
            lock (_lock)
            {
                return new Dictionary<string, string>(_propertySet);
            }
        }
    }

    [AllowNull]
    public Action<string, byte[]> Message { get; set; }

    [AllowNull]
    public Action<bool> OnlineChanged { get; set; }

    public bool Online
    {
        get => _online;
        set
        {
            // Raises OnlineChanged only on a real change or on the very first set; it runs on the
            // thread that calls Service, through AppOnOnline.
            if (_online != value || !_onlineInitialized)
            {
                _onlineInitialized = true;
                _online = value;
                OnlineChanged?.Invoke(_online);
            }
        }
    }

    public string Name
    {
        get => _name;
        // Queues an info message at once. SendInternal does not check the state, but
        // WorkerOnSendData drops the message if there is no client yet.
        set
        {
            _name = value;
            SendInfo();
        }
    }

    public string Token
    {
        get => _token;
        set
        {
            // Has no effect while the current token is the local token, so a local connector keeps
            // it. A real change schedules a save.
            if (_token != LocalToken && _token != value)
            {
                _token = value;
                Save();
            }
        }
    }

    private string Host
    {
        // Falls back to the configured message hostname when no host has been stored from a
        // registration response.
        get => string.IsNullOrEmpty(_host) ? CloudConnectorConfig.MessageHostname() : _host;
        set
        {
            if (_host != value)
            {
                _host = value;
                Save();
            }
        }
    }

    public void Exiter(IApplicationExit exiter)
    {
        _exiter = exiter;
    }

    public void ResetInboundMessageTimer()
    {
        _inboundMessageTimeout.Restart();
    }

    /// <summary>
    /// Stop comes first, so the worker thread has ended before the state machine and client it uses
    /// are disposed.
    /// </summary>
    public void Dispose()
    {
        Stop();
        _workerState?.Dispose();
        _client?.Dispose();
    }

    /// <summary>
    /// Returns an empty string unless the configuration marks the hostname as alternate; this value
    /// goes into each heartbeat.
    /// </summary>
    public static string AlternateHostname()
    {
        var result = string.Empty;

        if (CloudConnectorConfig.IsAlternateHostname())
        {
            result = CloudConnectorConfig.MessageHostname();
        }

        return result;
    }

    /// <summary>
    /// A missing key gives an empty string, not null.
    /// </summary>
    public string Property(string key)
    {
        lock (_lock)
        {
            if (_propertySet.TryGetValue(key, out var value))
            {
                return value;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Save is called even when the value has not changed; it only restarts the save timer, so
    /// repeated calls delay the write.
    /// </summary>
    public void Property(string key, string value)
    {
        lock (_lock)
        {
            if (!_propertySet.ContainsKey(key))
            {
                _propertySet.Add(key, value);
            }
            else if (_propertySet[key] != value)
            {
                _propertySet[key] = value;
            }
        }

        Save();
    }

    /// <summary>
    /// Guarded by _workerRunning, so a second call while the thread runs does nothing.
    /// </summary>
    public void Start()
    {
        if (!_workerRunning)
        {
            _workerRunning = true;
            _workerThread = new Thread(WorkerThread);
            _workerThread.Start();
        }
    }

    /// <summary>
    /// Must be called repeatedly by the application. It delivers queued callbacks and writes the
    /// configuration once changes have waited at least one second.
    /// </summary>
    public void Service()
    {
        lock (_lock)
        {
            _applicationQueue.Service();

            if (_saveTimeout.IsRunning == true &&
                _saveTimeout.ElapsedMilliseconds >= 1000 * SaveTimeout)
            {
                DeferredSave();
            }
        }
    }

    /// <summary>
    /// Clearing _workerRunning ends the worker loop after its current pass, and Join waits for that
    /// pass to finish. A pending save is then written at once instead of waiting for Service.
    /// </summary>
    public void Stop()
    {
        if (_workerRunning)
        {
            _workerRunning = false;
            _workerThread.Join();
        }

        lock (_lock)
        {
            if (_saveTimeout.IsRunning == true)
            {
                DeferredSave();
            }
        }
    }

    public void Send(TransmitBuffer<ProtocolMessage, RoutingInfo> message)
    {
        Send(CloudConnectorConfig.TelemetryQueueName(), message);
    }

    public void Send(string remoteQueueName, TransmitBuffer<ProtocolMessage, RoutingInfo> message)
    {
        if (message.Buffer.Get(out var data))
        {
            Send(remoteQueueName, data, message.Message.Tid, message.Message.Flags);
        }
    }

    public void Send(byte[] data, uint tid, uint flags)
    {
        Send(CloudConnectorConfig.TelemetryQueueName(), data, tid, flags);
    }

    /// <summary>
    /// Data sent before the state reaches Run, or while recovering from an error, is dropped
    /// without notice.
    /// </summary>
    public void Send(string remoteQueueName, byte[] data, uint tid, uint flags)
    {
        if (_workerState.State == WorkerState.Run)
        {
            SendInternal(remoteQueueName, data, tid, flags);
        }
    }

    /// <summary>
    /// Compares decrypted bytes, not the stored encrypted strings. If any of the four values fails
    /// to decrypt, the result is true.
    /// </summary>
    public bool IsLoginChanged(string userName, string password)
    {
        var loginChanged = true; // Default is to assume changed to cover many failure cases.

        if (LocalMachine.Decrypt(UserName, Array.Empty<byte>(), out var uNameOld) &&
            LocalMachine.Decrypt(Password, Array.Empty<byte>(), out var pWordOld) &&
            LocalMachine.Decrypt(userName, Array.Empty<byte>(), out var uNameNew) &&
            LocalMachine.Decrypt(password, Array.Empty<byte>(), out var pWordNew))
        {
            loginChanged = !uNameOld.SequenceEqual(uNameNew) || !pWordOld.SequenceEqual(pWordNew);
        }

        return loginChanged;
    }

    /// <summary>
    /// Post-increment returns the current value. When the counter passes 0xFFFFFFFF it wraps to 0
    /// and is set to 1, so 0 is never returned.
    /// </summary>
    public uint NextTid()
    {
        lock (_lock)
        {
            var tid = _nextTid++;
            if (_nextTid == 0)
            {
                _nextTid = 1;
            }

            return tid;
        }
    }

    /// <summary>
    /// The next connector built with credentials then starts without a token and registers again.
    /// </summary>
    public static void ResetConfiguration(ProductTypeId productType)
    {
        File.Delete(Path.Combine(ProductTypes.Get(productType)?.DataPath, ConfigFileName));
    }

    public static bool IsLocalToken(string token)
    {
        return token == LocalToken;
    }

    /// <summary>
    /// Runs during construction, before Start, so it sets up configuration, transaction ids, state
    /// handlers and manager callbacks before the worker thread exists.
    /// </summary>
    private void Init(bool initQueueName, ProductTypeId productType)
    {
        if (_token == LocalToken)
        {
            // Simulated quick local without a cloud server.
            CloudConnectorConfig.ForceLocalHost();
        }

        if (string.IsNullOrEmpty(_dataPath))
        {
            _dataPath = _defaultDataPath;
        }

        Directory.CreateDirectory(_dataPath);
        _configFile = Path.Combine(_dataPath, ConfigFileName);
        // Only the credential constructor gets here, so the other constructors never read the
        // file.
        if (initQueueName)
        {
            Load();
            if (string.IsNullOrEmpty(LocalQueueName))
            {
                _localQueueNameFromFile = true;
                // MAC id, a colon, then the product type as at least two hex digits; product type
                // 26 gives a suffix of ":1A". The name is saved at once so it stays stable across
                // restarts.
                LocalQueueName = string.Format(CultureInfo.InvariantCulture, "{0}:{1:X02}", LocalMachine.MacId(), (int)productType);
                DeferredSave();
            }
        }

        // Random.Next returns a non-negative int, so the first id is below 2^31; 0 is moved to 1.
        var r = new Random();
        _nextTid = (uint)r.Next();
        if (_nextTid == 0)
        {
            _nextTid += 1;
        }

        // Each state is registered with the handler that _workerState.Service runs while that
        // state is current.
        _workerState.Add(WorkerState.Initial, WorkerState.Initial, WorkerInitial);
        _workerState.Add(WorkerState.WaitInitial, WorkerState.WaitInitial, WorkerWaitInitial);
        _workerState.Add(WorkerState.WaitRegistration, WorkerState.WaitRegistration, WorkerWaitRegistration);
        _workerState.Add(WorkerState.StartRun, WorkerState.StartRun, WorkerStartRun);
        _workerState.Add(WorkerState.Run, WorkerState.Run, WorkerRun);
        _workerState.Add(WorkerState.Error, WorkerState.Error, WorkerError);
        _workerState.Add(WorkerState.WaitError, WorkerState.WaitError, WorkerWaitError);

        _workerSend = WorkerOnSendData;
        _appMessage = AppOnMessage;
        _appOnlineChange = AppOnOnline;

        _outboundMessageManager.MqttMessage = MessageManagerOnMqttMessage;
        _outboundMessageManager.SourceName = MessageManagerOnSourceName;
        _outboundMessageManager.MessageFail = OutboundMessageManagerOnMessageFail;
        _outboundMessageManager.MessageSuccess = OutboundMessageManagerOnMessageSuccess;

        _inboundMessageManager.MqttMessage = MessageManagerOnMqttMessage;
        _inboundMessageManager.SourceName = MessageManagerOnSourceName;
        _inboundMessageManager.AppMessage = InboundMessageManagerOnAppMessage;

        // The save timer is stopped, so nothing counts as unsaved, except the direct DeferredSave
        // above.
        _heartbeatTimeout.Start();
        _saveTimeout.Stop();
    }

    /// <summary>
    /// An unreadable hash result (null) or a different root element leaves every field at its
    /// current value. Unknown elements are skipped.
    /// </summary>
    private void Load()
    {
        if (File.Exists(_configFile))
        {
            var str = DataHash.UnhashString(File.ReadAllBytes(_configFile));
            if (str != null)
            {
                var doc = new XmlDocument();
                using var ms = new MemoryStream(Encoding.UTF8.GetBytes(str));
                doc.Load(ms);
                if (doc.ChildNodes[0].Name == "cloud")
                {
                    foreach (var xnAny in doc.ChildNodes[0].ChildNodes)
                    {
                        if (xnAny is XmlElement { Name: "token" } tNode)
                        {
                            // A token that cannot be decrypted becomes empty, which sends
                            // WorkerInitial down the registration path.
                            LocalMachine.Decrypt(tNode.GetAttribute("value"), string.Empty, out _token);
                            if (_token == null)
                            {
                                _token = string.Empty;
                            }
                        }
                        else if (xnAny is XmlElement { Name: "host" } hNode)
                        {
                            _host = hNode.GetAttribute("value");
                        }
                        else if (xnAny is XmlElement { Name: "address" } xnAddress && string.IsNullOrEmpty(LocalQueueName))
                        {
                            _localQueueNameFromFile = true;
                            LocalQueueName = xnAddress.GetAttribute("value");
                        }
                        else if (xnAny is XmlElement { Name: "property" } xnProp)
                        {
                            var key = xnProp.GetAttribute("key");
                            var value = xnProp.GetAttribute("value");
                            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                            {
                                _propertySet[key] = value;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only marks the configuration as changed; the file is written later by Service or Stop, so
    /// quick changes in a row cost one write.
    /// </summary>
    public void Save()
    {
        _saveTimeout.Restart();
    }

    /// <summary>
    /// Rewrites the whole file from the current fields; the timer is stopped first, so the file is
    /// not written again until a new change.
    /// </summary>
    private void DeferredSave()
    {
        _saveTimeout.Stop();
        var doc = new XmlDocument();

        var root = doc.CreateElement("cloud");
        doc.AppendChild(root);

        var token = doc.CreateElement("token");
        // The token is always written, even when empty, encrypted with the same empty second
        // argument that Load decrypts with.
        token.SetAttribute("value", LocalMachine.Encrypt(_token, string.Empty));
        root.AppendChild(token);

        if (!string.IsNullOrEmpty(_host))
        {
            var hostApi = doc.CreateElement("host");
            hostApi.SetAttribute("value", _host);
            root.AppendChild(hostApi);
        }

        // Properties with an empty key or value are left out, matching the filter in Load.
        if (_localQueueNameFromFile)
        {
            var address = doc.CreateElement("address");
            address.SetAttribute("value", LocalQueueName);
            root.AppendChild(address);
        }

        foreach (var pair in _propertySet)
        {
            if (!string.IsNullOrEmpty(pair.Key) && !string.IsNullOrEmpty(pair.Value))
            {
                var prop = doc.CreateElement("property");
                prop.SetAttribute("key", pair.Key);
                prop.SetAttribute("value", pair.Value);
                root.AppendChild(prop);
            }
        }

        var output = new MemoryStream();
        doc.Save(output);

        // The XML is wrapped by DataHash before writing; Load reverses this with UnhashString.
        var hashed = DataHash.Hash(output.ToArray());

        File.WriteAllBytes(_configFile, hashed);
    }

    /// <summary>
    /// Bypasses the Run check in Send, so the registration, info and heartbeat messages can go out
    /// during the handshake states.
    /// </summary>
    private void SendInternal(string remoteQueueName, byte[] data, uint tid, uint flags)
    {
        _workerQueue.Add(_workerSend, new WorkerSendData(remoteQueueName, data, tid, flags));
    }

    private void AppOnMessage(ServiceQueueArgs data)
    {
        if (data is AppMessageData args)
        {
            Message?.Invoke(args.Source, args.Data);
        }
    }

    private void AppOnOnline(ServiceQueueArgs data)
    {
        if (data is AppOnlineChangeData args)
        {
            Online = args.Online;
        }
    }

    /// <summary>
    /// Runs on the worker thread and routes data through the destination's queue, creating one if
    /// needed. With no client connected the request is discarded.
    /// </summary>
    private void WorkerOnSendData(ServiceQueueArgs data)
    {
        if (_client != null)
        {
            if (data is WorkerSendData args)
            {
                MessageQueueFromSet(args.RemoteQueueName).Send(this, args.RemoteQueueName, args.Data, args.Tid, args.Flags);
            }
        }
    }

    /// <summary>
    /// Any message that parses restarts the inbound timer, whatever its type. Acks go to the
    /// outbound manager to settle pending sends; data goes to the inbound manager, and other types
    /// are ignored.
    /// </summary>
    private void WorkerClientOnMessage(ServiceQueueArgs args)
    {
        if (args is MessageArgs { Data: { } bytes })
        {
            var message = new CloudMessage();
            if (message.From(bytes))
            {
                _inboundMessageTimeout.Restart();

                switch (message.Type)
                {
                    case CloudMessageType.Ack:
                        _outboundMessageManager.Ack(message);
                        break;

                    case CloudMessageType.Data:
                        _inboundMessageManager.AddMessage(message);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shared by both managers as their transport. With no client the data is dropped, and
    /// exceptions from starting the write are swallowed.
    /// </summary>
    private void MessageManagerOnMqttMessage(string remoteQueueName, byte[] data)
    {
        if (_client != null)
        {
            try
            {
                var task = _client.WriteAsync(remoteQueueName, data);
                // The task from WhenAll is not awaited, so this returns while the write may still
                // be in progress.
                Task.WhenAll(task.WithLoggingAndStop(_exiter));
            }
            catch
            {
                // Ignore
            }
        }
    }

    private string MessageManagerOnSourceName()
    {
        return LocalQueueName;
    }

    /// <summary>
    /// Losing a telemetry message while running forces a reconnect through Error. Failures of other
    /// destinations only advance that destination's queue.
    /// </summary>
    private void OutboundMessageManagerOnMessageFail(string destination)
    {
        if (destination == CloudConnectorConfig.TelemetryQueueName() && _workerState.State == WorkerState.Run)
        {
            _workerState.State = WorkerState.Error;
        }

        if (_messageQueueSet.TryGetValue(destination, out var queue))
        {
            queue.OutboundMessageFailed(this);
        }
    }

    /// <summary>
    /// Delivery of the first telemetry message is what moves WaitInitial on to StartRun. For other
    /// destinations it starts the queue's response timer.
    /// </summary>
    private void OutboundMessageManagerOnMessageSuccess(string destination)
    {
        if (destination == CloudConnectorConfig.TelemetryQueueName() && _workerState.State == WorkerState.WaitInitial)
        {
            _workerState.State = WorkerState.StartRun;
        }

        if (_messageQueueSet.TryGetValue(destination, out var queue))
        {
            queue.OutboundMessageSent();
        }
    }

    /// <summary>
    /// Parses inbound data, acts on close and registration messages, and matches responses to
    /// queued sends. Everything else is passed to the application, including data that fails to
    /// parse.
    /// </summary>
    private void InboundMessageManagerOnAppMessage(string source, byte[] data)
    {
        var close = false;

        var pBuffer = new ProtocolBuffer();
        if (pBuffer.Put(data))
        {
            var message = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(pBuffer);
            if (message.Success())
            {
                var payload = message.Message;
                switch (payload.MessageType)
                {
                    // Type 2 messages are consumed here and never reach the application.
                    case 2:
                        close = true;
                        break;
                    case 4:
                        // Registration messages of other sub-types are passed on to the
                        // application; only sub-type 6 is consumed.
                        if (payload.Registration.MessageType == 6)
                        {
                            if (payload.Registration.Response.Result == 0)
                            {
                                Token = payload.Registration.Response.Token;
                                Host = payload.Registration.Response.Host;
                                if (_workerState.State == WorkerState.WaitRegistration)
                                {
                                    _workerState.State = WorkerState.StartRun;
                                }
                            }
                            else
                            {
                                // A rejected registration wipes the stored properties, token and
                                // host. The Error path then re-enters Initial with an empty token
                                // and registers again after the wait.
                                lock (_lock)
                                {
                                    _propertySet.Clear();
                                }

                                Token = string.Empty;
                                Host = string.Empty;
                                ConfigurationTrouble = Resources.Check_Email_and_Password;
                                _workerState.State = WorkerState.Error;
                            }

                            close = true;
                        }

                        break;
                }

                // Flag bit 1 marks a response. Its tid settles the matching active message in the
                // queue for the source name, and the next queued message is then sent.
                if ((payload.Flags & 1u) != 0 && _messageQueueSet.TryGetValue(source, out var queue))
                {
                    queue.Response(this, payload.Tid);
                    if (queue.Empty())
                    {
                        _messageQueueSet.Remove(source);
                    }
                }
            }
        }

        // Set through _applicationQueue so Message runs on the thread that calls Service, not on
        // the worker.
        if (!close)
        {
            _applicationQueue.Add(_appMessage, new AppMessageData(source, data));
        }
    }

    /// <summary>
    /// Called by a queue whose active message failed or timed out; only the telemetry destination
    /// triggers a reconnect.
    /// </summary>
    private void MessageQueueOnMessageFail(string destination)
    {
        if (destination == CloudConnectorConfig.TelemetryQueueName())
        {
            _workerState.State = WorkerState.Error;
        }
    }

    private bool SendInfo()
    {
        var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(16u, NextTid());
        message.Message.Token = _token;
        message.Message.Information.MessageType = 18;
        var r = message.Message.Information.Response;
        r.DataCreate(1, message.Buffer);
        var dataItem = r.Data(0);
        dataItem.ChildUri = "/";
        dataItem.Type = _objectType;
        dataItem.Name = _name;
        message.Source = "/";
        message.Dest = "/*";
        message.Close();

        if (message.Buffer.Get(out var payload))
        {
            SendInternal(CloudConnectorConfig.TelemetryQueueName(), payload, message.Message.Tid, 0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each pass drains send requests, services the client, both managers and every destination
    /// queue, then runs the current state's handler.
    /// </summary>
    private void WorkerThread()
    {
        while (_workerRunning)
        {
            try
            {
                var busy = false;
                // Only the worker queue and the client report work; if neither did, the thread
                // sleeps 1 ms to avoid spinning.
                busy |= _workerQueue.Service();
                if (_client != null)
                {
                    busy |= _client.Service();
                    _outboundMessageManager.Service();
                    _inboundMessageManager.Service();
                    // Keys are collected during enumeration and removed afterwards.
                    var inactiveQueueList = new List<string>();

                    foreach (var pair in _messageQueueSet)
                    {
                        var queue = pair.Value;
                        queue.Service(this);
                        if (_messageQueueSet.Count == 0)
                        {
                            inactiveQueueList.Clear();
                            break; // Must have called Queue.OutboundMessageFailed and ActiveMessageQueueSet cleared so skip rest.
                        }

                        if (queue.Empty())
                        {
                            inactiveQueueList.Add(pair.Key);
                        }
                    }

                    // Remove inactive queues from dictionary outside of ActiveMessageQueueSet enumeration.
                    foreach (var q in inactiveQueueList)
                    {
                        if (_messageQueueSet.ContainsKey(q))
                        {
                            _messageQueueSet.Remove(q);
                        }
                    }
                }

                // Runs even with no client, so the Initial and WaitError handlers can rebuild the
                // connection.
                _workerState.Service();

                if (!busy)
                {
                    Thread.Sleep(1);
                }
            }
            catch (Exception e)
            {
                _workerState.State = WorkerState.Error;
                e.Log();
            }
        }

        _workerRunning = false;
    }

    /// <summary>
    /// Creates a fresh client and blocks until the connection attempt finishes. It then picks the
    /// handshake from the token: register when empty, announce when real, contact the telemetry
    /// queue when local, or run at once when this connector is the telemetry queue.
    /// </summary>
    private void WorkerInitial()
    {
        var success = false;
        // A client lost while running comes back here without Error, so it is released here.
        _client?.Dispose();
        _client = new MqttClient(_exiter, CloudConnectorConfig.MessageUseSsl())
        {
            Message = WorkerClientOnMessage
        };

        var task = _client.OpenAsync(Host, LocalQueueName, CloudConnectorConfig.MessageUser(), CloudConnectorConfig.MessagePassword(), CancellationToken.None);
        Task.WhenAll(task.WithLoggingAndStop(_exiter));
        // Result blocks this worker pass until OpenAsync completes; a false result skips every
        // branch and ends in Error.
        if (task.Result)
        {
            // Registration needs both credentials to decrypt to non-empty values; otherwise
            // nothing is sent and the state becomes Error.
            if (string.IsNullOrEmpty(_token))
            {
                if (LocalMachine.Decrypt(UserName, Array.Empty<byte>(), out var uName) &&
                    LocalMachine.Decrypt(Password, Array.Empty<byte>(), out var pWord) &&
                    uName.Length != 0 && pWord.Length != 0)
                {
                    var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(4u, NextTid());
                    var reg = message.Message.Registration;
                    reg.MessageType = 5;
                    var rq = reg.Request;
                    rq.Type = _objectType;
                    rq.Name = Name;
                    rq.UserName = Encoding.UTF8.GetString(uName);
                    rq.Password = Encoding.UTF8.GetString(pWord);
                    message.Source = "/";
                    message.Dest = "/";
                    message.Close();

                    if (message.Buffer.Get(out var payload))
                    {
                        SendInternal(CloudConnectorConfig.TelemetryQueueName(), payload, message.Message.Tid, 0);
                        _waitTimeout.Restart();
                        _workerState.State = WorkerState.WaitRegistration;
                        success = true;
                    }
                }
            }
            else if (_token != LocalToken)
            {
                // Assigns and tests in one step: the info message's success decides both the state
                // change and the outcome.
                if (success = SendInfo())
                {
                    _waitTimeout.Restart();
                    _workerState.State = WorkerState.WaitInitial;
                }
            }
            else if (LocalQueueName != CloudConnectorConfig.TelemetryQueueName())
            {
                // A local connector with its own queue name must get one message delivered to the
                // telemetry queue before it counts as running.
                var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(3u, NextTid());
                message.Message.Token = Token;
                message.Source = "/";
                message.Dest = "/";
                message.Close();

                if (message.Buffer.Get(out var payload))
                {
                    SendInternal(CloudConnectorConfig.TelemetryQueueName(), payload, message.Message.Tid, 0);
                    _waitTimeout.Restart();
                    _workerState.State = WorkerState.WaitInitial;
                    success = true;
                }
            }
            else
            {
                // A local connector whose queue is the telemetry queue has nobody to contact.
                _workerState.State = WorkerState.StartRun;
                success = true;
            }
        }

        if (!success)
        {
            _workerState.State = WorkerState.Error;
        }
    }

    /// <summary>
    /// Left early when OutboundMessageManagerOnMessageSuccess sees the telemetry delivery; after 10
    /// s it gives up.
    /// </summary>
    private void WorkerWaitInitial()
    {
        if (_waitTimeout.ElapsedMilliseconds >= 1000 * DefaultTimeout)
        {
            _workerState.State = WorkerState.Error;
        }
    }

    /// <summary>
    /// Left early when a registration response arrives; after 10 s the trouble text is set for the
    /// user and the connector retries through Error.
    /// </summary>
    private void WorkerWaitRegistration()
    {
        if (_waitTimeout.ElapsedMilliseconds >= 1000 * DefaultTimeout)
        {
            ConfigurationTrouble = Resources.Timeout_Server_may_be_unavailable;
            _workerState.State = WorkerState.Error;
        }
    }

    /// <summary>
    /// Clears any earlier trouble text and tells the application, through Service, that it is
    /// online.
    /// </summary>
    private void WorkerStartRun()
    {
        ConfigurationTrouble = string.Empty;
        _workerState.State = WorkerState.Run;
        _applicationQueue.Add(_appOnlineChange, new AppOnlineChangeData(true));
    }

    /// <summary>
    /// A lost client goes back to Initial without passing through Error, so no offline notice is
    /// queued and the managers are not cleared.
    /// </summary>
    private void WorkerRun()
    {
        if (_client == null || !_client.Good())
        {
            _workerState.State = WorkerState.Initial;
        }

        // Sent every 30 s, only when this connector is not itself the telemetry queue.
        if (_client != null && LocalQueueName != CloudConnectorConfig.TelemetryQueueName() &&
            _heartbeatTimeout.ElapsedMilliseconds >= 1000 * HeartbeatTimeout)
        {
            _heartbeatTimeout.Restart();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(3u, NextTid());
            message.Message.Token = Token;
            // Flag 2 places the heartbeat in the destination's priority queue, ahead of ordinary
            // pending messages.
            message.Message.Flags = 2u;
            var heartbeat = message.Message.Heartbeat;
            heartbeat.ComputerName = LocalMachine.Name();
            var ipList = IPUtilities.GetLocalV4Addresses();
            StringBuilder sb = null;
            // Joins the addresses with ", ", so two addresses A and B give "A, B"; with none, the
            // empty builder gives an empty string.
            foreach (var ip in ipList)
            {
                if (sb != null)
                {
                    sb.Append(", ");
                }
                else
                {
                    sb = new StringBuilder();
                }

                sb.Append(ip);
            }

            sb ??= new StringBuilder();

            heartbeat.IPAddressList = sb.ToString();
            heartbeat.CloudAlternateHostname = AlternateHostname();
            heartbeat.Version = VersionInfo.Get();
            heartbeat.FeatureLevel = FeatureLevel;
            message.Source = "/";
            message.Dest = "/";
            message.Close();

            if (message.Buffer.Get(out var payload))
            {
                SendInternal(CloudConnectorConfig.TelemetryQueueName(), payload, message.Message.Tid, message.Message.Flags);
            }
        }
    }

    /// <summary>
    /// Queues the offline notice, drops the client and every pending message in the managers and
    /// queues, then waits 10 s before the next connection attempt.
    /// </summary>
    private void WorkerError()
    {
        _applicationQueue.Add(_appOnlineChange, new AppOnlineChangeData(false));
        _client?.Dispose();
        _client = null;
        _outboundMessageManager.Clear();
        _inboundMessageManager.Clear();
        _messageQueueSet.Clear();
        _waitTimeout.Restart();
        _workerState.State = WorkerState.WaitError;
    }

    /// <summary>
    /// After 10 s the cycle starts again at Initial, so a broker that stays down is retried every
    /// 10 s plus the connect time.
    /// </summary>
    private void WorkerWaitError()
    {
        if (_waitTimeout.ElapsedMilliseconds >= 1000 * DefaultTimeout)
        {
            _workerState.State = WorkerState.Initial;
        }
    }

    /// <summary>
    /// Get-or-create by destination name.
    /// </summary>
    private AppMessageQueue MessageQueueFromSet(string messageQueueName)
    {
        if (!_messageQueueSet.ContainsKey(messageQueueName))
        {
            _messageQueueSet.Add(messageQueueName, new AppMessageQueue());
        }

        return _messageQueueSet[messageQueueName];
    }

    /// <summary>
    /// ServiceQueue payloads that carry values across threads, read back by the matching callback
    /// with a type check.
    /// </summary>
    private class AppMessageData : ServiceQueueArgs
    {
        public AppMessageData(string source, byte[] data)
        {
            Source = source;
            Data = data;
        }

        public string Source { get; }

        public byte[] Data { get; }
    }

    private class AppOnlineChangeData : ServiceQueueArgs
    {
        public AppOnlineChangeData(bool online)
        {
            Online = online;
        }

        public bool Online { get; }
    }

    private class WorkerSendData : ServiceQueueArgs
    {
        public WorkerSendData(string remoteQueueName, byte[] data, uint tid, uint flags)
        {
            RemoteQueueName = remoteQueueName;
            Data = data;
            Tid = tid;
            Flags = flags;
        }

        public string RemoteQueueName { get; }

        public byte[] Data { get; }

        public uint Tid { get; }

        public uint Flags { get; }
    }

    /// <summary>
    /// Sends one message at a time to a single destination, waiting for a response with that
    /// message's tid before sending the next. Priority messages go first, and if no response comes
    /// within 20 s of delivery the active message counts as failed.
    /// </summary>
    private sealed class AppMessageQueue
    {
        /// <summary>
        /// Milliseconds; Service scales this by 1000/1000, so the limit is 20000 ms.
        /// </summary>
        private const int MessageTimeout = 20000;

        private readonly Stopwatch _timeout = new();
        private readonly Queue<AppMessage> _pendingMessages = new();
        private readonly Queue<AppMessage> _pendingPriorityMessages = new();

        private string _dest;
        private bool _activeMessageIsPriority;

        /// <summary>
        /// Flag bit 1 sends straight through the outbound manager without queueing or waiting for a
        /// response. Other messages are queued, and a message that finds the queue empty is sent at
        /// once.
        /// </summary>
        public void Send(CloudConnector connector, string dest, byte[] data, uint tid, uint flags)
        {
            _dest = dest;
            if ((flags & 1u) != 0)
            {
                connector._outboundMessageManager.Send(_dest, data);
            }
            else
            {
                // Taken before enqueueing: only a message that finds both queues empty starts
                // sending. Later ones wait for Response to advance the queue.
                var isFirstMessage = Empty();
                if ((flags & 2u) != 0)
                {
                    _pendingPriorityMessages.Enqueue(new AppMessage(data, tid, flags));
                }
                else
                {
                    _pendingMessages.Enqueue(new AppMessage(data, tid, flags));
                }

                if (isFirstMessage)
                {
                    SendNextMessage(connector);
                }
            }
        }

        /// <summary>
        /// The response timer starts only once the outbound manager confirms delivery, not when the
        /// message is handed over.
        /// </summary>
        public void OutboundMessageSent()
        {
            if (ActiveMessage() != null)
            {
                _timeout.Restart();
            }
        }

        /// <summary>
        /// Reports the failure to the connector, then drops the active message as if answered, so
        /// the rest of the queue carries on.
        /// </summary>
        public void OutboundMessageFailed(CloudConnector connector)
        {
            connector?.MessageQueueOnMessageFail(_dest);
            var msg = ActiveMessage();
            if (msg != null)
            {
                Response(connector, msg.Tid);
            }
        }

        /// <summary>
        /// A stopped timer means the active message is not yet confirmed delivered, so no timeout
        /// applies.
        /// </summary>
        public void Service(CloudConnector connector)
        {
            if (ActiveMessage() != null && _timeout.IsRunning && _timeout.ElapsedMilliseconds >= 1000 * MessageTimeout / 1000)
            {
                OutboundMessageFailed(connector);
            }
        }

        /// <summary>
        /// A tid that does not match the active message is ignored, so late or duplicate responses
        /// do not drop the wrong message.
        /// </summary>
        public void Response(CloudConnector connector, uint tid)
        {
            var msg = ActiveMessage();
            if (msg != null && msg.Tid == tid)
            {
                var queue = _activeMessageIsPriority ? _pendingPriorityMessages : _pendingMessages;
                queue.Dequeue();
                SendNextMessage(connector);
            }
        }

        public bool Empty()
        {
            return _pendingMessages.Count == 0 && _pendingPriorityMessages.Count == 0;
        }

        /// <summary>
        /// Follows the flag chosen at the last send. A priority message queued while a normal
        /// message is active does not change which message is active.
        /// </summary>
        private AppMessage ActiveMessage()
        {
            var queue = _activeMessageIsPriority ? _pendingPriorityMessages : _pendingMessages;
            return queue.FirstOrDefault();
        }

        /// <summary>
        /// Picks the priority queue whenever it has entries, so a waiting heartbeat goes ahead of
        /// older ordinary messages. The timer stays stopped until delivery is confirmed.
        /// </summary>
        private void SendNextMessage(CloudConnector connector)
        {
            _timeout.Stop();

            if (!Empty())
            {
                _activeMessageIsPriority = _pendingPriorityMessages.Count != 0;
                connector._outboundMessageManager.Send(_dest, ActiveMessage().Data);
            }
        }

        /// <summary>
        /// Tid matches responses; Flags is stored but not read by the queue.
        /// </summary>
        private class AppMessage
        {
            public AppMessage(byte[] data, uint tid, uint flags)
            {
                Data = data;
                Tid = tid;
                Flags = flags;
            }

            public byte[] Data { get; }

            public uint Tid { get; }

            public uint Flags { get; }
        }
    }
}
