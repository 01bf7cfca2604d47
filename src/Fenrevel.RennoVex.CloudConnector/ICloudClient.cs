/*
 * Callback contract for incoming cloud protocol traffic, with one method per message kind:
 * heartbeat, registration, panel definitions, signals, information exchange, commands and blob
 * transfer. All these message methods share one signature. Each takes a source string and a
 * ReceiveBuffer that pairs the ProtocolMessage with its RoutingInfo. OnlineChanged stands apart
 * and is given only a bool state.
 */
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector
{
	public interface ICloudClient
	{
		/// <summary>
		/// Every handler receives the whole receive buffer, not just the decoded message, so the
		/// RoutingInfo stays available to the implementation.
		/// </summary>
		void Heartbeat(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void Registration(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void PanelDefinitions(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void Signal(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void SignalSetNormal(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void SignalClear(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void SignalCurrentStatusRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void SignalCurrentStatusStart(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void SignalCurrentStatusEnd(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void InformationRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void InformationResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandSilence(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandReset(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandDrill(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandDisable(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandActivate(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandAck(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void CommandBroadcastInformation(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		/// <summary>
		/// Request, status, version token, response, acknowledgement and cancellation arrive as
		/// separate calls, and the interface holds no state, so any per-transfer bookkeeping must
		/// live in the implementation.
		/// </summary>
		void BlobRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void BlobRequestStatus(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void BlobAsyncVersionToken(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void BlobResponse(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void BlobAck(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);
		void BlobCancelRequest(string source, ReceiveBuffer<ProtocolMessage, RoutingInfo> message);

		/// <summary>
		/// Unlike the handlers above, this takes no source or buffer; only the new bool state is
		/// passed.
		/// </summary>
		void OnlineChanged(bool state);
	}
}
