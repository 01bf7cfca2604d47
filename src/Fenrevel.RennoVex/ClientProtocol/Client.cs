/*
 * Turns calls on ClientComms into awaitable request/response pairs. Each outgoing call runs under
 * a DisposableLock, takes the transaction id that ClientComms returns, and files a Request in
 * ClientRequests under that id with an expiry time. The same ClientRequests is handed to
 * CommsInterfaceHost as its queue, and SetResponse or SetError later removes the entry and
 * completes the waiting task. Uris are turned into network form by ObjectUriReroute before they
 * are sent, and into local form for auditing. ClientConnections configures the client itself
 * first, then each server, and configures a server again whenever its connection state flips.
 * Expired requests are swept on a poll and completed as TimedOut.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Fenrevel.Core.App;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol {
   #region Client

   /// <summary>
   /// Each handler added to the events below is attached straight to _host, so Client keeps no
   /// handler list of its own.
   /// </summary>
   public sealed class Client : IClient, IRemoteKeypadClient, IDisposable {
      public event EventHandler? Connected;
      public event EventHandler<IEnumerable<DeviceProperties>>? DevicePropertiesReceived {
         add => _host.DevicePropertiesReceived += value;
         remove => _host.DevicePropertiesReceived -= value;
      }
      public event EventHandler<ObjectUri>? ConfigurationImportRequested {
         add => _host.ImportRequestRecieved += value;
         remove => _host.ImportRequestRecieved -= value;
      }
      public event EventHandler<SignalEventArgs>? SignalChanged {
         add => _host.SignalChanged += value;
         remove => _host.SignalChanged -= value;
      }
      public event EventHandler<Fenrevel.RennoVex.Network.Client.RemoteLcdData>? KeypadDataReceived {
         add => _host.KeypadDataReceived += value;
         remove => _host.KeypadDataReceived -= value;
      }

      public Fenrevel.RennoVex.Network.Client.ClientComms ClientComms { get; }

      public ObjectUri Uri { get; }

      public string Name { get; }

      /// <summary>
      /// Used as the client's own port in the configuration that ConnectAsync builds.
      /// </summary>
      public int Port { get; } = 32002;

      /// <summary>
      /// The order of construction matters: _reroute must exist before _host, _host and _requests
      /// before ClientComms, and ClientComms before the lock that guards it. A null
      /// customFileProvider gives ClientComms an empty blob path, while _host still receives the
      /// null provider.
      /// </summary>
      public Client(string uri, string name, bool isDemo, bool isConfiguration, bool ackFollowsPanel, Fenrevel.Core.App.IApplicationExit exiter, ICustomFileProvider customFileProvider, CancellationToken token) {
         Uri = (ObjectUri)uri;
         Name = name;
         _token = token;
         _reroute = new ObjectUriReroute(ObjectUri.Create(Uri));
         _host = new CommsInterfaceHost(_reroute, _requests, customFileProvider);
         ClientComms = new(_host, exiter, isDemo, isConfiguration, ackFollowsPanel, customFileProvider?.BlobPath ?? string.Empty);
         _lock = new(ClientComms);
      }

      public void SetProperties(IClientProperties properties) {
         _host.ClientProperties = properties;
      }

      public void SetAuditor(IClientAuditor auditor) {
         _auditor = auditor;
      }

      /// <summary>
      /// Each call replaces _connections and hooks the new instance to the host's connection
      /// updates.
      /// </summary>
      public Task ConnectAsync(IEnumerable<ObjectUriEndPoint> connections, IEnumerable<ObjectConfiguration> servers) {
         var clientConfiguration = new ObjectConfiguration(Uri, Port, Name);
         clientConfiguration.EndPoints.AddRange(connections);

         _connections = new ClientConnections(this, clientConfiguration, servers, _token);
         _host.ConnectionChanged += _connections.OnConnectionUpdate;

         // ContinueWith runs whether configuration succeeded or faulted, and Connected is raised
         // 1000 ms after it ends. The continuation returns the delay task, which is not unwrapped,
         // so the returned Task completes once the delay has been started, not after Connected
         // fires. Cancelling _token stops both steps.
         return _connections.ConfigureAsync().ContinueWith(c => Task.Delay(1000, _token).ContinueWith(_ => Connected?.Invoke(this, EventArgs.Empty), _token), _token);
      }

      /// <summary>
      /// Before ConnectAsync there is no _connections, and this returns an already completed task.
      /// </summary>
      public Task AddConnectionAsync(ObjectUriEndPoint endPoint) {
         return _connections?.AddAsync(endPoint) ?? Task.CompletedTask;
      }

      /// <summary>
      /// TimeSpan.FromSeconds(15) gives a 15000 ms timeout. DisableKeypad and KeypadButtonPress use
      /// the default 30000.
      /// </summary>
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> EnableKeypadAsync(ObjectUri uri, bool allowControl)
         => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.RemoteEnable(_reroute.ToNetwork(uri), true, allowControl), (int)TimeSpan.FromSeconds(15).TotalMilliseconds);
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> DisableKeypad(ObjectUri uri)
         => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.RemoteEnable(_reroute.ToNetwork(uri), false, false));
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> KeypadButtonPress(ObjectUri uri, Fenrevel.RennoVex.Network.Client.KeypadKey key)
         => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.RemoteKeypress(_reroute.ToNetwork(uri), key));

      /// <summary>
      /// The device uri is audited, but the request is addressed to its parent, which receives the
      /// device's address as the route to remove.
      /// </summary>
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> RemoveDeviceAsync(ObjectUri uri) {
         _auditor?.Audit(_reroute.ToLocal(uri), ClientObjectCommandId.RemoveDevice);
         return RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri.Parent, () => ClientComms.SendRemovePassiveRouteCommand(_reroute.ToNetwork((ObjectUri)uri.Parent), ObjectUri.Create(uri.Address)));
      }

      /// <summary>
      /// The audit entry is written before the mapping is checked, so it is recorded even when no
      /// command is sent.
      /// </summary>
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> SendCommandAsync(ObjectUri uri, ObjectCommandId command) {
         _auditor?.Audit(_reroute.ToLocal(uri), command);
         var objectCommand = ObjectCommandProperties.Get(command);

         // Three mappings are tried in turn: point command, then plain command, then BACnet
         // command. The first non-null one is sent, and an unknown command id falls through all
         // three.
         var pointCommand = objectCommand?.ToPointCommandEnum();
         if (pointCommand != null) {
            return RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.SendCommand(_reroute.ToNetwork(uri), pointCommand.Value, objectCommand!.IsOffNormal));
         }

         var commandEnum = objectCommand?.ToCommandEnum();
         if (commandEnum != null) {
            return RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.SendCommand(_reroute.ToNetwork(uri), commandEnum.Value));
         }

         var bacnetCommand = objectCommand?.ToBacnetCommandEnum();
         if (bacnetCommand != null) {
            // Starting a firmware update waits 180000 ms and a status report waits 360000 ms.
            // Every other BACnet command waits 6000 ms.
            var timeout = bacnetCommand.Value switch {
               Fenrevel.RennoVex.Network.FenrevelProtocol.BACnetCommandStruct.BACnetCommandEnum.M_START_FIRMWARE_UPDATE
               => (int)TimeSpan.FromMinutes(3).TotalMilliseconds,
               Fenrevel.RennoVex.Network.FenrevelProtocol.BACnetCommandStruct.BACnetCommandEnum.M_REPORT_FIRMWARE_UPDATE_STATUS
               => (int)TimeSpan.FromMinutes(6).TotalMilliseconds,
               _ => (int)TimeSpan.FromSeconds(6).TotalMilliseconds
            };
            return RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.SendCommand(_reroute.ToNetwork(uri), bacnetCommand.Value), timeout);
         }

         // Nothing is sent here: the caller gets an InvalidResponse with transaction id 0 for the
         // local uri.
         return Task.FromResult(new Response<Fenrevel.RennoVex.Network.Client.CommandResponse>(Fenrevel.RennoVex.Network.Client.RoutingState.InvalidResponse, new RequestBase(0, _reroute.ToLocal(uri))));
      }

      /// <summary>
      /// Timeouts differ per request: 20000 ms for information, 9000 ms for multiple information,
      /// 30000 ms for a database import, and 10000 ms for the version.
      /// </summary>
      public Task<Response<object>> GetInformationAsync(ObjectUri uri) => RequestAsync<object>(uri, () => ClientComms.RequestInformation(_reroute.ToNetwork(uri)), 20000);
      public Task<Response<Fenrevel.RennoVex.Network.Client.MultipleInformation>> GetInformationMultipleAsync(ObjectUri uri) => RequestAsync<Fenrevel.RennoVex.Network.Client.MultipleInformation>(uri, () => ClientComms.RequestMultipleInformation(_reroute.ToNetwork(uri)), 9000);
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> SendDatabaseImportRequestAsync(ObjectUri uri) => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.SendDatabaseImportCommand(_reroute.ToNetwork(uri)));
      public Task<Response<Fenrevel.RennoVex.Network.Client.VersionInfo>> GetVersionAsync(ObjectUri uri) => RequestAsync<Fenrevel.RennoVex.Network.Client.VersionInfo>(uri, () => ClientComms.RequestVersion(_reroute.ToNetwork(uri)), 10000);
      /// <summary>
      /// Asks this client's own Uri for its route table. ClientConnections.AddAsync reads that
      /// table to fill in missing endpoint uris.
      /// </summary>
      public Task<Response<RouteConfiguration>> GetLocalConfigurationAsync() => RequestAsync<RouteConfiguration>(Uri, () => ClientComms.RequestServerConfiguration(_reroute.ToNetwork(Uri)), 5000);

      /// <summary>
      /// The relative path is appended to the device uri, so both the response and the timeout are
      /// keyed to the file uri. 180000 ms allows three minutes for the transfer.
      /// </summary>
      public Task<Response<byte[]>> GetFileAsync(ObjectUri uri, string relativeFilePath) {
         var fileUri = uri.AppendFilePath(relativeFilePath);
         return RequestAsync<byte[]>(fileUri, () => ClientComms.SendBlobRequest(_reroute.ToNetwork(fileUri)), 180000);
      }
      public Task<Response<Fenrevel.RennoVex.Network.Client.ObjectListData>> GetChildrenDevicesAsync(ObjectUri uri) => RequestAsync<Fenrevel.RennoVex.Network.Client.ObjectListData>(uri, () => ClientComms.RequestObjectList(_reroute.ToNetwork(uri)), 20000);

      /// <summary>
      /// Configuring this client's own Uri is not audited, and configuring any other device is.
      /// </summary>
      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> ConfigureDeviceAsync(ObjectConfiguration configuration) {
         if (!configuration.Uri.Equals(Uri)) {
            _auditor?.Audit(_reroute.ToLocal(configuration.Uri), ClientObjectCommandId.ServerConfigured);
         }
         return RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(configuration.Uri, () => {
            // The audio form is used only when both AudioClient and Audio are set. The lambda runs
            // inside the lock when the request is made, so it reads the configuration at that
            // moment.
            if (configuration.AudioClient != null && configuration.Audio != null) {
               return ClientComms.AudioSetServerConfiguration(
                  _reroute.ToNetwork(configuration.Uri),
                  configuration.Version,
                  new Fenrevel.RennoVex.Network.Client.LocalAddressing {
                     UriPrefix = ObjectUri.Create(configuration.Uri),
                     Port = configuration.Port,
                     DeviceName = configuration.Name,
                     IPAddress = configuration.AudioClient.ServerIPAddress
                  },
                  configuration.Audio.SipPort,
                  configuration.AudioClient.SipDevices.Select(sd => sd.ToSipInfo()).ToArray()
               );
            }
            // Null cloud and database credentials are sent as empty strings, and every endpoint
            // becomes a route entry.
            return ClientComms.SetServerConfiguration(
               _reroute.ToNetwork(configuration.Uri),
               configuration.Version,
               configuration.CloudUser ?? string.Empty,
               configuration.CloudPassword ?? string.Empty,
               configuration.DatabasePassword ?? string.Empty,
               new Fenrevel.RennoVex.Network.Client.LocalAddressing {
                  UriPrefix = ObjectUri.Create(configuration.Uri),
                  Port = configuration.Port,
                  DeviceName = configuration.Name
               },
               configuration.EndPoints.Select(c => c.ToRouteInfo()).ToArray()
            );
         });
      }

      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> ConfigureDeviceAsync(ObjectUri uri, Fenrevel.RennoVex.Network.Client.Information information) => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.ChangeInformation(_reroute.ToNetwork(uri), information));
      public Task<Response<Fenrevel.RennoVex.Network.Client.MultipleInformation>> ConfigureDevicesAsync(ObjectUri uri, Fenrevel.RennoVex.Network.Client.MultipleInformation information) => RequestAsync<Fenrevel.RennoVex.Network.Client.MultipleInformation>(uri, () => ClientComms.ChangeMultipleInformation(_reroute.ToNetwork(uri), information));

      public Task<Response<Fenrevel.RennoVex.Network.Client.CommandResponse>> SendAckAsync(ObjectUri uri, Fenrevel.RennoVex.StaticTypes.SignalTypeId signalTypeId, DateTime time, string signalId) => RequestAsync<Fenrevel.RennoVex.Network.Client.CommandResponse>(uri, () => ClientComms.SendAck(_reroute.ToNetwork(uri), signalTypeId, time, signalId));

      /// <summary>
      /// The description is passed only for off-normal signals. A normal signal is created with an
      /// empty description.
      /// </summary>
      public void AddSignal(Fenrevel.RennoVex.StaticTypes.SignalTypeId type, string description, string id, bool isOffnormal) => _lock.Lock(() => ClientComms.CreateLocalSignal(string.Empty, ObjectTypeId.BacnetNetworkPort, Name, type, isOffnormal ? description : string.Empty, id, isOffnormal, false));
      /// <summary>
      /// The first character of the uri's string form is dropped before the uri is passed on.
      /// </summary>
      public void AddDemoSignal(ObjectUri uri, Fenrevel.RennoVex.StaticTypes.SignalTypeId type, string description, bool isOffnormal) => _lock.Lock(() => ClientComms.DemoSendSignal(uri.ToString()[1..], type, description, isOffnormal));
      public void AcknowledgeSignal(ObjectUri uri, Fenrevel.RennoVex.StaticTypes.SignalTypeId type, string id) => _lock.Lock(() => ClientComms.LocalAck(_reroute.ToNetwork(uri), type, id));
      /// <summary>
      /// Lets callers run several ClientComms operations under the same lock that every request
      /// uses.
      /// </summary>
      public void Lock(Action action) => _lock.Lock(action);
      public void RemoveSignal(ObjectUri uri, Fenrevel.RennoVex.StaticTypes.SignalTypeId type, string id) => _lock.Lock(() => ClientComms.Clear(_reroute.ToNetwork(uri), type, id));
      public void ClearDemoSignals() => _lock.Lock(ClientComms.DemoClear);

      /// <summary>
      /// _requests is disposed first, which fails every pending request as TimedOut and makes later
      /// AddAsync calls return the default response. ClientComms is disposed last.
      /// </summary>
      public void Dispose() {
         _requests.Dispose();
         _lock.Dispose();
         ClientComms.Dispose();
      }

      private readonly CancellationToken _token;
      private readonly ObjectUriReroute _reroute;
      private readonly CommsInterfaceHost _host;
      /// <summary>
      /// Initialised inline, so it already exists when the constructor hands it to
      /// CommsInterfaceHost.
      /// </summary>
      private readonly ClientRequests _requests = new();
      private readonly DisposableLock _lock;

      private ClientConnections? _connections;
      private IClientAuditor? _auditor;

      /// <summary>
      /// Creates a request expecting a response to 'destination'. If network lock fails, returns task containing a default Response.
      /// </summary>
      private Task<Response<T>> RequestAsync<T>(string destination, Func<uint> requestTid, int timeout = 30000)
         => _lock.Lock(() => _requests.AddAsync<T>((ObjectUri)destination, requestTid, timeout)) ?? ClientRequests.GetDefaultAsync<T>((ObjectUri)destination);
   }
   #endregion

   #region ClientConnection
   /// <summary>
   /// Holds the client's own configuration and one ServerConfiguration per server, keyed by the
   /// ordinal string form of the normalised uri. Two servers with the same uri make ToDictionary
   /// throw.
   /// </summary>
   internal sealed class ClientConnections {
      public ClientConnections(IClient client, ObjectConfiguration clientConfiguration, IEnumerable<ObjectConfiguration> serverConfigurations, CancellationToken token) {
         _client = client;
         _token = token;
         _clientConfiguration = clientConfiguration;
         _serverConfigurations = serverConfigurations.Select(r => new ServerConfiguration(_client, r)).ToDictionary(r => ObjectUri.Create(r.Configuration.Uri).ToString(), r => r, StringComparer.Ordinal);
      }
      /// <summary>
      /// The client is configured before the flag is set. Until then, OnConnectionUpdate only
      /// records connection state and does not configure any server.
      /// </summary>
      public async Task ConfigureAsync() {
         await _client.ConfigureDeviceAsync(_clientConfiguration).ConfigureAwait(false);
         _isClientConfigured = true;
         ConfigureServers();
      }
      public async Task AddAsync(ObjectUriEndPoint endPoint) {
         // Endpoints with no Uri are filled in from the device's current route table instead of
         // adding the new endpoint. In that case the method returns without using endPoint at all.
         var incompleteEndPoints = _clientConfiguration.EndPoints.Where(ep => ep.Uri == null).ToList();
         if (incompleteEndPoints.Count > 0) {
            var current = await _client.GetLocalConfigurationAsync().ConfigureAwait(false);
            if (current.IsSuccess) {
               foreach (var other in incompleteEndPoints) {
                  // Each incomplete endpoint is matched by its own type and address.
                  var result = current.Body.Routes.FirstOrDefault(r => (r.Type == other.Type) && (r.IPOrNetBIOSName == other.IPAddress));
                  if (result != null) {
                     other.Uri = result.UriPrefix;
                  }
               }
               // If the route table request fails, control falls through to the normal add path
               // below.
               return;
            }
         }
         // An endpoint equal in type, uri string and IP address is already present, so nothing is
         // reconfigured.
         if (_clientConfiguration.EndPoints.Any(r => (r.Type == endPoint.Type) && ((string)r.Uri == endPoint.Uri.ToString()) && (r.IPAddress == endPoint.IPAddress))) {
            return;
         }
         // Every endpoint on the local address is replaced by the new one before the whole
         // configuration is sent again.
         _clientConfiguration.EndPoints.Where(c => c.IPAddress == ObjectUriEndPoint.Local).ToList().ForEach(c => _clientConfiguration.EndPoints.Remove(c)); // user changed.
         _clientConfiguration.EndPoints.Add(endPoint);
         await _client.ConfigureDeviceAsync(_clientConfiguration).ConfigureAwait(false);
      }
      /// <summary>
      /// The server is found by exact ordinal match on e.Uri. Only a real change of IsConnected is
      /// acted on, so repeated notices with the same state trigger nothing.
      /// </summary>
      public async void OnConnectionUpdate(object? sender, ConnectionEventArgs e) {
         if (_serverConfigurations.GetValueOrDefault(e.Uri) is { } serverConfiguration &&
             serverConfiguration.IsConnected != e.IsConnected) {
            serverConfiguration.IsConnected = e.IsConnected;

            if (_isClientConfigured) {
               await serverConfiguration.ConfigureAsync(_token);
            }
         }
      }

      /// <summary>
      /// All servers are configured at once, and the combined task is not awaited. ConfigureAsync
      /// therefore returns before the servers finish.
      /// </summary>
      private void ConfigureServers() => Task.WhenAll(_serverConfigurations.Values.Select(server => server.ConfigureAsync(_token)).ToList());

      private readonly IClient _client;
      private readonly CancellationToken _token;
      private readonly ObjectConfiguration _clientConfiguration;
      private readonly Dictionary<string, ServerConfiguration> _serverConfigurations;
      private bool _isClientConfigured;
   }
   #endregion

   #region IRequests
   /// <summary>
   /// The id and uri pair shared by real requests and by synthetic responses that use transaction
   /// id 0.
   /// </summary>
   internal class RequestBase : IRequestBase {
      public RequestBase(uint transactionId, ObjectUri uri) {
         TransactionId = transactionId;
         Uri = uri;
      }
      public ObjectUri Uri { get; }
      public uint TransactionId { get; }
   }

   /// <summary>
   /// Links one transaction id to the TaskCompletionSource that its caller awaits. Expiration is
   /// what the sweep in ClientRequests checks.
   /// </summary>
   internal sealed class Request<T> : RequestBase, IRequest {
      public Request(uint transactionId, ObjectUri uri, TaskCompletionSource<Response<T>> completion, DateTime expiration) : base(transactionId, uri)
         => (_completion, Expiration) = (completion, expiration);

      public DateTime Expiration { get; }

      /// <summary>
      /// A body of the wrong type is reported as InvalidResponse instead of throwing into the
      /// response path.
      /// </summary>
      void IRequest.SetResponseBody(object response) {
         try {
            var body = (T)response;
            SetResponse(new Response<T>(body, this));
         }
         catch (InvalidCastException) {
            SetResponseError(Fenrevel.RennoVex.Network.Client.RoutingState.InvalidResponse);
         }
      }

      public void SetResponseError(Fenrevel.RennoVex.Network.Client.RoutingState error) => SetResponse(new Response<T>(error, this));

      private readonly TaskCompletionSource<Response<T>> _completion;

      /// <summary>
      /// The result is set on the thread pool, so the awaiting code's continuations do not run on
      /// the thread that delivered the response or swept the queue.
      /// </summary>
      private void SetResponse(Response<T> response) => Task.Run(() => _completion.SetResult(response));
   }
   #endregion

   #region Response
   /// <summary>
   /// Carries either a Body or an Error. IsSuccess depends only on Error being null, so a success
   /// can still have a default Body.
   /// </summary>
   public sealed class Response<T> {
      public Response(T body, IRequestBase request) => (Body, Request) = (body, request);
      public Response(Fenrevel.RennoVex.Network.Client.RoutingState error, IRequestBase request) => (Error, Request) = (error, request);

      public IRequestBase Request { get; }
      public T? Body { get; }
      public Fenrevel.RennoVex.Network.Client.RoutingState? Error { get; }
      public bool IsSuccess => Error == null;
   }
   #endregion

   #region ClientNetwork
   /// <summary>
   /// The pending-request table that the host fills with responses. All access to _requests goes
   /// through lock(_requests).
   /// </summary>
   internal sealed class ClientRequests : IRequestQueue, IDisposable {
      public ClientRequests() {
         _expiredPoll = Poll.Create(() => Clear(r => r.Expiration < DateTime.Now), 5000);
      }

      /// <summary>
      /// After disposal, a TimedOut response is returned at once and requestTid is not called, so
      /// nothing is sent.
      /// </summary>
      public Task<Response<T>> AddAsync<T>(ObjectUri uri, Func<uint> requestTid, int timeout = 30000) {
         if (_isDisposed) {
            return GetDefaultAsync<T>(uri);
         }

         var completion = new TaskCompletionSource<Response<T>>();

         bool added;
         Request<T> request;
         lock (_requests) {
            // requestTid sends the message while lock(_requests) is held. A response that arrives
            // at once must wait for the same lock in Pop, so it always finds the request already
            // registered.
            request = new Request<T>(requestTid(), uri, completion, DateTime.Now.AddMilliseconds(timeout));
            added = _requests.TryAdd(request.TransactionId, request);
         }

         // A duplicate transaction id leaves the existing entry in place and fails only the new
         // request, with InternalError.
         if (!added) {
            request.SetResponseError(Fenrevel.RennoVex.Network.Client.RoutingState.InternalError);
         }

         return completion.Task;
      }
      /// <summary>
      /// Looks a request up without removing it, unlike SetResponse and SetError.
      /// </summary>
      public IRequest? GetRequest(uint tid) {
         lock (_requests) {
            return _requests.GetValueOrDefault(tid);
         }
      }
      /// <summary>
      /// Removing the entry before completing it means each transaction is answered only once.
      /// Unknown or already expired ids are ignored.
      /// </summary>
      public void SetResponse(uint tid, object result) => Pop(tid)?.SetResponseBody(result);
      public void SetError(uint tid, Fenrevel.RennoVex.Network.Client.RoutingState state) => Pop(tid)?.SetResponseError(state);

      public void Dispose() {
         _expiredPoll.Dispose();
         _isDisposed = true;
         Clear();
      }

      private readonly IDisposable _expiredPoll;
      private readonly Dictionary<uint, IRequest> _requests = new();
      private bool _isDisposed;

      /// <summary>
      /// With no predicate every request is removed. Entries are taken out under the lock but
      /// failed after it is released, and each one is reported as TimedOut, including on Dispose. A
      /// request ends only at the first sweep after its expiration, so it can outlive its timeout
      /// by up to one poll interval.
      /// </summary>
      private void Clear(Func<IRequest, bool>? predicate = null) {
         bool Where(IRequest _) => true;
         predicate ??= Where;

         IEnumerable<IRequest> expired;
         lock (_requests) {
            expired = _requests.Values.Where(predicate).ToList();
            expired.ForEach(request => _requests.Remove(request.TransactionId));
         }
         expired.ForEach(i => i.SetResponseError(Fenrevel.RennoVex.Network.Client.RoutingState.TimedOut));
      }
      private IRequest? Pop(uint tid) {
         lock (_requests) {
            return _requests.Pop(tid);
         }
      }

      /// <summary>
      /// The response used when a request cannot be registered: TimedOut, with transaction id 0 for
      /// the given uri.
      /// </summary>
      public static Task<Response<T>> GetDefaultAsync<T>(ObjectUri uri) => Task.FromResult(new Response<T>(Fenrevel.RennoVex.Network.Client.RoutingState.TimedOut, new RequestBase(0, uri)));
   }
   #endregion

}
