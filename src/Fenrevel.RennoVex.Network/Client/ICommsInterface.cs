using Fenrevel.RennoVex.Network.FenrevelProtocol;

namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The application's side of ClientComms: replies, signals and requests from the panel
    /// network, already turned into plain objects.
    /// </summary>
    public interface ICommsInterface
    {
        void OnRoutingState(uint tid, RoutingState state, string? source);
        void OnSignalUpdate(Signal s);
        void OnSignalDelete(Signal s);
        void OnDatabaseImportCommand(string? source);
        void OnClientInformationRequest(ClientInformation data);
        bool OnSpecialBlobRequest(string? path, out byte[] data);
        void OnConfigurationResponse(uint tid);
        void OnAudioConfigurationResponse(uint tid);
        void OnCommandResponse(uint tid, CommandResponse response);
        void OnAddRemoveNotifyDone(uint tid, bool success);
        void OnChangeInformationDone(uint tid, bool success);
        void OnVersionInfo(uint tid, VersionInfo version);
        void OnBlobResponse(uint tid, bool success, byte[]? data);
        void OnInformation(uint tid, Information? data, string sourceRoute);
        void OnMultipleInformation(uint tid, MultipleInformation? data, string sourceRoute);
        void OnClientInformation(uint tid, ClientInformation data);
        void OnObjectListData(uint tid, ObjectListData? data);
        void OnAsyncRemoteData(uint tid, RemoteLcdData? data);
        void OnConfigurationResponse(uint tid, LocalAddressing addressing, RouteInfo[] routes);
        void OnAudioConfigurationResponse(uint tid, int sipPort, SipInfo[] sipNames);
        void OnMaintenanceResponse(uint tid, MaintenanceResponseStruct.MaintenanceResponseTypeEnum response);
        void OnSignalResponse(SignalResponseStruct.SignalResponseEnum response, SignalResponseStruct.SignalResponseScopeEnum scope, string source);
    }
}
