using Fenrevel.RennoVex.Network.FenrevelProtocol;

namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The messages Client hands up to ClientComms as they arrived, with their routing header.
    /// </summary>
    public interface IInternalCommsInterface
    {
        void OnSignalUpdate(Signal s);
        void OnSignalDelete(Signal s);
        void OnSignalResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnCommandResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnVersionResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnRoutingState(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnConfigurationResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnAudioConfigurationResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnBlobResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnMaintenanceResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnInformation(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnMultipleInformation(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnObjectListResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnDatabaseImportCommand(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
        void OnClientInformationRequest(out string Name, out string DatabaseRevision, out string DatabaseServerClientUri,
            out string DatabaseServerClientIP, out uint[] LicenseObjectCount);
        bool OnSpecialBlobRequest(string path, out byte[] data);
        void OnAsyncRemoteData(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo);
    }
}
