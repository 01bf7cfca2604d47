/*
 * Takes callbacks from the protocol layer through ICommsInterface and turns each one into either
 * the completion of a pending request in the request queue, keyed by transaction id, or an event
 * raised to subscribers, and some into both. Remote object URIs are passed through the reroute's
 * ToLocal before they leave the class. For multi-information and object-list replies, each item
 * URI is first appended to a base route. Callbacks without a payload are mapped onto
 * CommandResponse values. Client-information and blob requests are answered from ClientProperties
 * and the custom file provider.
 */
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.Licensing;
using RoutingInfo = Fenrevel.RennoVex.Network.Client.RouteInfo;
using MaintenanceResponseEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.MaintenanceResponseStruct.MaintenanceResponseTypeEnum;
using SignalResponseEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.SignalResponseStruct.SignalResponseEnum;
using SignalResponseScopeEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.SignalResponseStruct.SignalResponseScopeEnum;

namespace Fenrevel.RennoVex.ClientProtocol;

// This class proxies the Protocol from the FSP and swaps in interfaces for the subroutes.
internal sealed class CommsInterfaceHost : ICommsInterface
{
    private readonly ObjectUriReroute _reroute;
    private readonly IRequestQueue _requests;
    private readonly ICustomFileProvider _customFileProvider;

    public CommsInterfaceHost(ObjectUriReroute reroute, IRequestQueue requests, ICustomFileProvider customFileProvider)
    {
        _reroute = reroute;
        _requests = requests;
        _customFileProvider = customFileProvider;
    }

    public event EventHandler<IEnumerable<DeviceProperties>>? DevicePropertiesReceived;
    public event EventHandler<ObjectUri?>? ImportRequestRecieved;
    public event EventHandler<SignalEventArgs>? SignalChanged;
    public event EventHandler<ConnectionEventArgs>? ConnectionChanged;
    public event EventHandler<RemoteLcdData>? KeypadDataReceived;

    public IClientProperties? ClientProperties { get; set; }

    /// <summary>
    /// SetError runs for every routing state. Only NoResponseReceived and DeviceConnection raise
    /// ConnectionChanged, and the connected flag is true only for DeviceConnection.
    /// </summary>
    void ICommsInterface.OnRoutingState(uint tid, RoutingState state, string? source)
    {
        // This should be processed for all objects.
        _requests.SetError(tid, state);

        if (state.In(RoutingState.NoResponseReceived, RoutingState.DeviceConnection))
        {
            var uri = _reroute.ToLocal((ObjectUri)source!)!;
            ConnectionChanged?.Invoke(this, new(uri, state == RoutingState.DeviceConnection));
        }
    }

    void ICommsInterface.OnSignalUpdate(Signal s)
    {
        // The Uri is overwritten on the same Signal instance that subscribers receive. The bool in
        // the event args is false here and true in OnSignalDelete.
        s.Uri = (string?)_reroute.ToLocal(s.Uri)!;
        SignalChanged?.Invoke(this, new(s, false));
    }

    void ICommsInterface.OnSignalDelete(Signal s)
    {
        s.Uri = (string?)_reroute.ToLocal(s.Uri)!;
        SignalChanged?.Invoke(this, new(s, true));
    }

    void ICommsInterface.OnDatabaseImportCommand(string? source)
    {
        ImportRequestRecieved?.Invoke(this, (ObjectUri?)source);
    }

    void ICommsInterface.OnClientInformationRequest(ClientInformation data)
    {
        // Each field takes the ClientProperties value when one is set and otherwise keeps what the
        // request already carried. With ClientProperties null, the request is left unchanged.
        data.Name = ClientProperties?.Name ?? data.Name;
        data.DatabaseServerClientUri = (string)(ClientProperties?.ServerClientUri ?? data.DatabaseServerClientUri)!;
        data.DatabaseServerClientIP = ClientProperties?.ServerClientIPAddress ?? data.DatabaseServerClientIP;
        data.DatabaseRevision = ClientProperties?.DatabaseRevision ?? data.DatabaseRevision;

        // Each licensed-device entry is added with its key cast to int.
        ClientProperties?.LicensedDeviceCounts.ForEach(ld => data.LicenseObjectCount.Add((int)ld.Key, ld.Value));
    }

    bool ICommsInterface.OnSpecialBlobRequest(string? path, out byte[] data)
    {
        // When no file is found, data becomes an empty array and false is returned. A found but
        // empty file returns true with empty data.
        var file = _customFileProvider?.GetFile(path);
        data = file?.ToArray() ?? [];
        return file is not null;
    }

    void ICommsInterface.OnConfigurationResponse(uint tid)
    {
        _requests.SetResponse(tid, CommandResponse.NoError);
    }

    void ICommsInterface.OnAudioConfigurationResponse(uint tid)
    {
        _requests.SetResponse(tid, CommandResponse.NoError);
    }

    void ICommsInterface.OnCommandResponse(uint tid, CommandResponse response)
    {
        _requests.SetResponse(tid, response);
    }

    void ICommsInterface.OnAddRemoveNotifyDone(uint tid, bool success)
    {
        // A true success maps to NoError and anything else to Failed, as in
        // OnChangeInformationDone.
        _requests.SetResponse(tid, success ? CommandResponse.NoError : CommandResponse.Failed);
    }

    void ICommsInterface.OnChangeInformationDone(uint tid, bool success)
    {
        _requests.SetResponse(tid, success ? CommandResponse.NoError : CommandResponse.Failed);
    }

    void ICommsInterface.OnVersionInfo(uint tid, VersionInfo version)
    {
        _requests.SetResponse(tid, version);
    }

    void ICommsInterface.OnBlobResponse(uint tid, bool success, byte[]? data)
    {
        // On failure the request completes with null, whatever bytes arrived.
        _requests.SetResponse(tid, success ? data : null);
    }

    void ICommsInterface.OnInformation(uint tid, Information? data, string sourceRoute)
    {
        // A non-null payload is raised as a one-element DeviceProperties sequence. A tid of
        // uint.MaxValue still raises the event but completes no request.
        if (data is not null)
        {
            DevicePropertiesReceived?.Invoke(this, new DeviceProperties(_reroute.ToLocal(sourceRoute)!, data.Name, data.Type).ToEnumerable());
        }

        if (tid != uint.MaxValue)
        {
            _requests.SetResponse(tid, data);
        }
    }

    void ICommsInterface.OnMultipleInformation(uint tid, MultipleInformation? data, string sourceRoute)
    {
        // Keeps only the first two addresses of sourceRoute as the base for item URIs.
        var serverUri = ObjectUri.Create(ObjectUri.Create(sourceRoute).Addresses.Take(2).ToArray()!);

        // Item URIs are rewritten before the branch below, so both the request response and the
        // event carry local URIs.
        data?.Data?.Select(mi => mi.ObjectItem).Where(o => o is not null).ForEach(o => o!.URI = (string)_reroute.ToLocal(serverUri.Append(o.URI!))!);
        // If a request is pending for tid, the data completes it. Otherwise the items are
        // broadcast as DeviceProperties.
        if (_requests.GetRequest(tid) is not null)
        {
            _requests.SetResponse(tid, data);
        }
        else
        {
            // When data or its list is null, d is null and the event is raised with null.
            var d = data?.Data?.Select(o => new DeviceProperties((ObjectUri)o.ObjectItem!.URI!, o.InformationItem!.Name, o.InformationItem!.Type));
            DevicePropertiesReceived?.Invoke(this, d);
        }
    }

    void ICommsInterface.OnClientInformation(uint tid, ClientInformation data)
    {
        _requests.SetResponse(tid, data);
    }

    void ICommsInterface.OnObjectListData(uint tid, ObjectListData? data)
    {
        // Object lists with no pending request are dropped. Item URIs are built relative to the
        // request's Uri.
        var request = _requests?.GetRequest(tid);
        if (request is not null)
        {
            data?.ObjectList?.ToList().ForEach(o => o!.URI = (string)_reroute.ToLocal(request.Uri.Append(o.URI!))!);
            _requests?.SetResponse(tid, data);
        }
    }

    /// <summary>
    /// Same pattern as OnInformation: the event fires for any payload, and uint.MaxValue completes
    /// no request.
    /// </summary>
    void ICommsInterface.OnAsyncRemoteData(uint tid, RemoteLcdData? data)
    {
        if (data is not null)
        {
            KeypadDataReceived?.Invoke(this, data);
        }

        if (tid != uint.MaxValue)
        {
            _requests.SetResponse(tid, data);
        }
    }

    void ICommsInterface.OnConfigurationResponse(uint tid, LocalAddressing addressing, RoutingInfo[] routes)
    {
        _requests.SetResponse(tid, new RouteConfiguration(addressing, routes));
    }

    void ICommsInterface.OnAudioConfigurationResponse(uint tid, int sipPort, Network.Client.SipInfo[] sipNames)
    {
        _requests.SetResponse(tid, new AudioRouteConfiguration(sipNames));
    }

    void ICommsInterface.OnMaintenanceResponse(uint tid, MaintenanceResponseEnum response)
    {
        // Only MR_OK maps to NoError, and every other maintenance code maps to Failed.
        _requests.SetResponse(tid, response == MaintenanceResponseEnum.MR_OK ? CommandResponse.NoError : CommandResponse.Failed);
    }

    /// <summary>
    /// Signal responses are accepted and ignored.
    /// </summary>
    void ICommsInterface.OnSignalResponse(SignalResponseEnum response, SignalResponseScopeEnum scope, string source)
    {
    }
    
}
