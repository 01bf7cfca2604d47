/*
 * CloudClient turns typed calls into protocol messages and sends them through a private
 * CloudConnector, and it turns inbound bytes back into calls on an ICloudClient. Each send method
 * builds a TransmitBuffer for one message type and fills in that type's fields. It then sets the
 * Source and Dest routing strings, calls Close, and hands the buffer to the connector, either for
 * a named destination or through the connector's own Send. Transaction ids come from the
 * connector's NextTid unless a reply reuses the caller's tid. Init registers the inbound handler,
 * which parses each payload, reassembles segmented messages through a shared MessageSegmenter and
 * dispatches on message type and sub-type. Control commands are refused with a failed response
 * while FeatureLevel is false.
 */
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.CloudConnector
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Owns a CloudConnector for its whole lifetime and disposes it in Dispose, so callers should
    /// not dispose the connector separately.
    /// </summary>
    public sealed class CloudClient : IDisposable
    {
        /// <summary>
        /// Created by every constructor; all properties and send methods forward to it or through
        /// it.
        /// </summary>
        private readonly CloudConnector _cloudConnector;
        /// <summary>
        /// Receives every parsed inbound message and every online-state change; it is set once in
        /// the constructor and never replaced.
        /// </summary>
        private readonly ICloudClient _cloudInterface;

        /// <summary>
        /// The order matters: the connector must exist and receive the exit handle before Init
        /// assigns its callbacks, because Init writes delegates onto this field.
        /// </summary>
        public CloudClient(ICloudClient clientInterface, Fenrevel.Core.App.IApplicationExit exit)
        {
            _cloudInterface = clientInterface;

            _cloudConnector = new CloudConnector();
            _cloudConnector.Exiter(exit);

            Init();
        }

        /// <summary>
        /// Same setup as the first constructor, but the connector is created with an explicit local
        /// queue name, which Address later reports.
        /// </summary>
        public CloudClient(ICloudClient clientInterface, Fenrevel.Core.App.IApplicationExit exit, string localQueueName)
        {
            _cloudInterface = clientInterface;

            _cloudConnector = new CloudConnector(localQueueName);
            _cloudConnector.Exiter(exit);

            Init();
        }

        /// <summary>
        /// Creates the connector with login credentials and product identity; UserName, Password
        /// and Name later read these back from the connector.
        /// </summary>
        public CloudClient(ICloudClient clientInterface, Fenrevel.Core.App.IApplicationExit exit, string userName, string password, ProductTypeId productType, uint featureLevel, string name)
        {
            _cloudInterface = clientInterface;

            _cloudConnector = new CloudConnector(userName, password, productType, featureLevel, name);
            _cloudConnector.Exiter(exit);

            Init();
        }

        /// <summary>
        /// Stops the connector before disposing it, so the shutdown runs while the connector is
        /// still usable.
        /// </summary>
        public void Dispose()
        {
            Stop();
            _cloudConnector?.Dispose();
        }

        /// <summary>
        /// Reports the connector's local queue name, which is the value passed to the second
        /// constructor when that one was used.
        /// </summary>
        public string Address => _cloudConnector.LocalQueueName;
        /// <summary>
        /// Reads and writes go straight to the connector; this class keeps no copy of the name.
        /// </summary>
        public string Name { get => _cloudConnector.Name; set => _cloudConnector.Name = value; }
        public bool IsRecentInboundMessage => _cloudConnector.IsRecentInboundMessage;
        /// <summary>
        /// Pairs with IsRecentInboundMessage: this restarts the connector's timer that the property
        /// checks.
        /// </summary>
        public void ResetInboundMessageTimer()
        {
            _cloudConnector.ResetInboundMessageTimer();
        }
        /// <summary>
        /// Collapses the connector's numeric feature level to a flag: any nonzero level reads true,
        /// and writing true stores 1. For example, a level of 3 reads true, and setting the
        /// property to true afterwards stores 1, not 3. CloudConnectorOnMessage reads this flag to
        /// decide whether control commands are accepted.
        /// </summary>
        public bool FeatureLevel
        {
            get => _cloudConnector.FeatureLevel != 0;
            set => _cloudConnector.FeatureLevel = value ? 1u : 0u;
        }

        public string Token => _cloudConnector.Token;
        public string UserName => _cloudConnector.UserName;
        public string Password => _cloudConnector.Password;
        public bool Online => _cloudConnector.Online;

        public string ConfigurationTrouble => _cloudConnector.ConfigurationTrouble;

        /// <summary>
        /// Returns an empty string while the connector is online and a localized message otherwise,
        /// so callers can show the value without checking Online first.
        /// </summary>
        public string ConnectionTrouble
        {
            get
            {
                return !_cloudConnector.Online ? Localization.Resources.Unable_to_connect_to_IntelliView_Check_TCP_outbound_port_8883 : string.Empty;
            }
        }

        /// <summary>
        /// The instance property and the static one return the same connector-provided host name;
        /// the static form is usable before any client exists.
        /// </summary>
        public string AlternateHostname => StaticAlternateHostname;

        public static string StaticAlternateHostname => CloudConnector.AlternateHostname();

        /// <summary>
        /// Reads one named configuration value from the connector.
        /// </summary>
        public string Property(string key)
        {
            return _cloudConnector.Property(key);
        }

        /// <summary>
        /// Writes one named configuration value on the connector; paired with the single-argument
        /// getter.
        /// </summary>
        public void Property(string key, string value)
        {
            _cloudConnector.Property(key, value);
        }
        /// <summary>
        /// Exposes the connector's full set of key and value pairs as an enumeration.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> PropertySet => _cloudConnector.PropertySetEnumerable;
        /// <summary>
        /// Start, Service and Stop each forward straight to the connector; this class adds no state
        /// of its own around them.
        /// </summary>
        public void Start()
        {
            _cloudConnector.Start();
            return;
        }

        public void Service()
        {
            _cloudConnector.Service();
            return;
        }

        public void Stop()
        {
            _cloudConnector.Stop();
            return;
        }

        /// <summary>
        /// Acknowledges a received message by reusing its tid, so the peer can match the ack to
        /// what it sent. The Noop flag and the "/" routing strings carry no payload. This method is
        /// called for every inbound segment and before a blob response that answers a known tid.
        /// </summary>
        public void SendMessageAck(string destination, uint tid)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.MessageAckMsgType, tid);
            message.Message.Flags = ProtocolMessage.FlagsConstants.Noop;
            message.Source = "/";
            message.Dest = "/";
            message.Close();
            _cloudConnector.Send(destination, message);
        }

        public void SendRegistrationResponse(string destination, uint tid, bool success, string token, string host)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.RegistrationMsgType, tid);
            var registration = message.Message.Registration;
            registration.MessageType = RegistrationStruct.MessageTypeConstants.ResponseMessageType;
            var response = registration.Response;
            response.Result = success ? RegistrationResponseStruct.RegistrationResponseEnum.SuccessRespEnum : RegistrationResponseStruct.RegistrationResponseEnum.FailureRespEnum;
            response.Token = token;
            response.Host = host;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Response;
            message.Source = "/";
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(destination, message);
        }

        /// <summary>
        /// Publishes a list of URIs under a fresh tid, stamped with the connector's current token.
        /// DataCreate must size the array inside message.Buffer before any Data(i) index is
        /// written; an empty list creates zero entries and still sends the message. The message
        /// goes through the connector's Send without a destination.
        /// </summary>
        public void SendPanelDefinitions(List<string> uris)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.PanelDefinitionsMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            var panelDefinitions = message.Message.PanelDefinitions;
            panelDefinitions.DataCreate(uris.Count, message.Buffer);
            for (int i = 0; i < uris.Count; i++)
            {
                panelDefinitions.Data(i).Uri = uris[i];
            }
            message.Source = "/";
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Sends nothing and reports nothing when the connector has no token yet, so signals raised
        /// before registration are dropped. No other send method in this class performs this check.
        /// </summary>
        public void SendSignal(string uri, uint objectType, string objectName, uint signalType, string signalId, string signalName, DateTime signalTime, bool offNormal, bool panelAck, bool InWalkTest)
        {
            if (string.IsNullOrEmpty(_cloudConnector.Token))
            {   
                return;
            }
                
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            var signal = message.Message.Signal;
            signal.ObjectType = objectType;
            signal.ObjectName = objectName;
            signal.SignalType = signalType;
            signal.SignalId = signalId;
            signal.SignalName = signalName;
            signal.SignalTime = signalTime;
            // The three booleans travel as single bytes, 1 for true and 0 for false, in the same
            // way as every other flag field this class writes.
            signal.OffNormal = offNormal ? (byte)1 : (byte)0;
            signal.PanelAck = panelAck ? (byte)1 : (byte)0;
            signal.InWalkTest = InWalkTest ? (byte)1 : (byte)0;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Publishes a set-normal for the given source URI; cascade selects the cascade scope and
        /// false selects the normal scope.
        /// </summary>
        public void SendSignalSetNormal(string uri, bool cascade)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalSetNormalMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            message.Message.SignalSetNormal.Scope = cascade ? SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_CASCADE : SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_NORMAL;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Publishes a clear for one signal, identified by its type and id, with the same cascade
        /// and normal scope choice as SendSignalSetNormal.
        /// </summary>
        public void SendSignalClear(string uri, bool cascade, uint signalType, string signalId)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalClearMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            var signal = message.Message.SignalClear;
            signal.Scope = cascade ? SignalClearStruct.SignalClearScopeEnum.SCS_CASCADE : SignalClearStruct.SignalClearScopeEnum.SCS_NORMAL;
            signal.SignalType = signalType;
            signal.SignalId = signalId;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Sends a status request to a named destination with no token and "/" as both source and
        /// dest. The peer is expected to reply with the Start and End messages below.
        /// </summary>
        public void SendSignalCurrentStatusRequest(string destination)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalCurrentStatusMsgType, NextTid());
            message.Message.SignalCurrentStatus.MessageType = SignalCurrentStatusStruct.MessageTypeConstants.RequestMessageType;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = "/";
            message.Dest = "/";
            message.Close();
            _cloudConnector.Send(destination, message);
        }

        /// <summary>
        /// Opens a current-status sequence for a URI; the signals sent after this are bracketed by
        /// the matching SendSignalCurrentStatusEnd.
        /// </summary>
        public void SendSignalCurrentStatusStart(string uri, bool cascade)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalCurrentStatusMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            message.Message.SignalCurrentStatus.MessageType = SignalCurrentStatusStruct.MessageTypeConstants.StartMessageType;
            message.Message.SignalCurrentStatus.Start.Scope = cascade?SignalCurrentStatusStartStruct.SignalCurrentStatusStartScopeEnum.SCSSS_CASCADE:SignalCurrentStatusStartStruct.SignalCurrentStatusStartScopeEnum.SCSSS_NORMAL;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Closes the sequence that SendSignalCurrentStatusStart opened, using a fresh tid of its
        /// own.
        /// </summary>
        public void SendSignalCurrentStatusEnd(string uri)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.SignalCurrentStatusMsgType, NextTid());
            message.Message.Token = _cloudConnector.Token;
            message.Message.SignalCurrentStatus.MessageType = SignalCurrentStatusStruct.MessageTypeConstants.EndMessageType;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Publish;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Returns the tid so the caller can pair the later InformationResponse with this request.
        /// Like the command and blob requests below, it sets no token and no flags.
        /// </summary>
        public uint SendInformationRequest(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.InformationMsgType, tid);
            message.Message.Information.MessageType = InformationStruct.MessageTypeConstants.RequestMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Unsolicited single-object information. It uses "/" as the child URI, a fresh tid, no
        /// Response flag and an empty destination, so SendInformationResponseInternal sends it
        /// through the connector's default Send.
        /// </summary>
        public void SendInformationResponse(string uri, uint objectType, string objectName, InformationPropertyData propertyData)
        {
            var data = new List<InformationData>()
            {
                new InformationData("/", objectType, objectName)
            };
            data[0].PropertyData = propertyData;
            SendInformationResponseInternal(string.Empty, NextTid(), false, uri, data);
        }

        /// <summary>
        /// Reply form: it reuses the requester's tid and sets the Response flag. When success is
        /// false the data list stays empty, so the response carries no entries rather than a
        /// failure code.
        /// </summary>
        public void SendInformationResponse(string destination, uint tid, string uri, bool success, uint objectType, string objectName, InformationPropertyData propertyData)
        {
            var data = new List<InformationData>();
            if (success)
            {
                data.Add(new InformationData("/", objectType, objectName));
                data[data.Count - 1].PropertyData = propertyData;
            }
            SendInformationResponseInternal(destination, tid, true, uri, data);
        }

        /// <summary>
        /// Unsolicited multi-object form; the caller supplies each item's child URI, type, name and
        /// properties.
        /// </summary>
        public void SendInformationResponse(string rootUri, List<InformationData> data)
        {
            SendInformationResponseInternal(string.Empty, NextTid(), false, rootUri, data);
        }

        /// <summary>
        /// Reply form of the multi-object response; destination and tid come from the request being
        /// answered.
        /// </summary>
        public void SendInformationResponse(string destination, uint tid, string rootUri, List<InformationData> data)
        {
            SendInformationResponseInternal(destination, tid, true, rootUri, data);
        }

        /// <summary>
        /// Reports a command's outcome under the command's tid. A null or empty destination falls
        /// back to the connector's default Send. CloudConnectorOnMessage also calls this to refuse
        /// control commands.
        /// </summary>
        public void SendCommandResponse(string destination, uint tid, string uri, bool success)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Token = _cloudConnector.Token;
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.ResponseMessageType;
            message.Message.Command.Response.Success = success ? (byte)1 : (byte)0;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Response;
            message.Source = uri;
            message.Dest = "/*";
            message.Close();
            if (!string.IsNullOrEmpty(destination))
            {
                _cloudConnector.Send(destination, message);
            }
            else
            {
                _cloudConnector.Send(message);
            }
        }

        /// <summary>
        /// Each command request below follows one pattern: a fresh tid that is returned for
        /// matching the CommandResponse, "/" as source, the caller's URI as dest, and an explicit
        /// destination. None of them sets a token or flags.
        /// </summary>
        public uint SendCommandSilence(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.SilenceMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        public uint SendCommandReset(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.ResetMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        public uint SendCommandDrill(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.DrillMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// The zone selector is narrowed to a byte for the wire and defaults to None when the
        /// caller omits it.
        /// </summary>
        public uint SendCommandDisable(string destination, string destinationUri, bool offNormal, ZoneSelectors zoneSelector = ZoneSelectors.None)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.DisableMessageType;
            var data = message.Message.Command.Disable;
            data.OffNormal = offNormal ? (byte)1 : (byte)0;
            data.ZoneSelector = (byte)zoneSelector;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Activate carries only the off-normal byte, encoded 1 or 0 like the other flags.
        /// </summary>
        public uint SendCommandActivate(string destination, string destinationUri, bool offNormal)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.ActivateMessageType;
            message.Message.Command.Activate.OffNormal = offNormal ? (byte)1 : (byte)0;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Identifies the signal to acknowledge by type and id, the same pair SendSignalClear uses.
        /// </summary>
        public uint SendCommandAck(string destination, string destinationUri, uint signalType, string signalId)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.AckMessageType;
            var data = message.Message.Command.Ack;
            data.SignalType = signalType;
            data.SignalId = signalId;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Carries no payload beyond the command type; the returned tid matches the peer's
        /// CommandResponse.
        /// </summary>
        public uint SendCommandBroadcastInformation(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.CommandMsgType, tid);
            message.Message.Command.MessageType = CommandStruct.MessageTypeConstants.BroadcastInformationMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// getVersion selects the version request type instead of the configuration request type.
        /// User and password default to empty strings and are written into the request as they are.
        /// </summary>
        public uint SendBlobRequest(string destination, string destinationUri, string user = "", string password = "", bool getVersion = false)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, tid);
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.RequestMessageType;
            message.Message.Blob.Request.User = user;
            message.Message.Blob.Request.Password = password;
            message.Message.Blob.Request.RequestType = getVersion?BlobRequestStruct.BlobRequestTypeEnum.BRTE_VERSION:BlobRequestStruct.BlobRequestTypeEnum.BRTE_CONFIG;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Shorthand for an unsolicited successful response: source "/", no tid, so a fresh tid is
        /// drawn and no ack is sent first.
        /// </summary>
        public uint SendBlobResponse(string destination, string destinationUri, byte[] data, uint versionToken, string user = "", string password = "")
        {
            return SendBlobResponse(destination, destinationUri, "/", null, BlobResponseStruct.BlobResponseStructEnum.BRSE_SUCCEEDED, data, versionToken, user, password);
        }
        /// <summary>
        /// When tid is supplied, the peer's message is acknowledged first and the response reuses
        /// that tid; when it is null, a fresh tid is drawn and no ack is sent. For example, tid 42
        /// sends an ack with 42 and then a response with 42. Passing null data throws on
        /// data.Length.
        /// </summary>
        public uint SendBlobResponse(string destination, string destinationUri, string sourceUri, uint? tid, BlobResponseStruct.BlobResponseStructEnum status, 
            byte[] data, uint versionToken, string user = "", string password = "")
        {
            var useTid = tid ?? NextTid();
            if (tid != null)
            {
                SendMessageAck(destination, useTid);
            }
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, useTid);
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.ResponseMessageType;
            message.Message.Blob.Response.Status = status;
            message.Message.Blob.Response.User = user;
            message.Message.Blob.Response.Password = password;
            message.Message.Blob.Response.VersionToken = versionToken;

            // The payload array is sized first and then filled one byte per call, so the encoded
            // message holds a full copy of data.
            message.Message.Blob.Response.DataCreate(data.Length);
            for(var i = 0; i < data.Length; i++)
            {
                message.Message.Blob.Response.Data(i,data[i]);
            }
            message.Source = sourceUri;
            message.Dest = destinationUri;
            message.Close();
            // The closed message is split into segments, and NextTid is passed as the generator so
            // that segments can receive tids of their own. Each segment goes to the same
            // destination. The returned value is still the response's tid, not a segment tid.
            foreach (var segment in MessageSegmenter.Segment(message, NextTid))
            {
                _cloudConnector.Send(destination, segment);
            }
            return useTid;
        }
        /// <summary>
        /// Asks the peer for the status of a blob transfer; the returned tid matches the peer's
        /// reply.
        /// </summary>
        public uint SendBlobStatusRequest(string destination, string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, tid);
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.ReqStatusMessageType;
            message.Source = "/";
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        /// <summary>
        /// Reports transfer progress under the caller's tid as a Response, with the total and
        /// current byte counts copied as given.
        /// </summary>
        public void SendBlobAck(string destination, string destinationUri, string sourceUri, uint tid, BlobAckStruct.BlobAckStructEnum status,
            uint totalBytes, uint currentBytes)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, tid);
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.AckMessageType;
            message.Message.Flags = ProtocolMessage.FlagsConstants.Response;
            message.Message.Blob.Ack.Status = status;
            message.Message.Blob.Ack.TotalBytes = totalBytes;
            message.Message.Blob.Ack.CurrentBytes = currentBytes;
            message.Source = sourceUri;
            message.Dest = destinationUri;
            message.Close();
            _cloudConnector.Send(destination, message);
        }

        /// <summary>
        /// A cancel request carries no body, so only the routing fields are set, here through the
        /// object initializer.
        /// </summary>
        public uint SendBlobCancelRequest(string destination,string destinationUri)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobCancelMsgType, tid)
            {
                Source = "/",
                Dest = destinationUri
            };
            message.Close();
            _cloudConnector.Send(destination, message);
            return tid;
        }

        public void SendVersionToken(string sourceUri, uint versionToken, string hash)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, tid)
            {
                Source = sourceUri,
                Dest = "/*"
            };
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.VersionTokenMessageType;
            message.Message.Blob.AsyncVersionToken.VersionToken = versionToken;
            message.Message.Blob.AsyncVersionToken.Hash = hash;

            message.Close();
            _cloudConnector.Send(message);
        }

        /// <summary>
        /// Same payload as the broadcast overload, but addressed to one destination with "/" as the
        /// source.
        /// </summary>
        public void SendVersionToken(string destination, string destinationUri, uint versionToken, string hash)
        {
            var tid = NextTid();
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.BlobMsgType, tid)
            {
                Source = "/",
                Dest = destinationUri
            };
            message.Message.Blob.MessageType = BlobStruct.MessageTypeConstants.VersionTokenMessageType;
            message.Message.Blob.AsyncVersionToken.VersionToken = versionToken;
            message.Message.Blob.AsyncVersionToken.Hash = hash;
            message.Close();
            _cloudConnector.Send(destination, message);
        }

        /// <summary>
        /// Forwards the comparison of the given credentials to the connector.
        /// </summary>
        public bool IsLoginChanged(string userName, string password)
        {
            return _cloudConnector.IsLoginChanged(userName, password);
        }


        /// <summary>
        /// Static forwarder: no client instance or connector instance is needed to reset the stored
        /// configuration.
        /// </summary>
        public static void ResetConfiguration(ProductTypeId productType)
        {
            CloudConnector.ResetConfiguration(productType);
        }

        /// <summary>
        /// Static forwarder to the connector's local-token check.
        /// </summary>
        public static bool IsLocalToken(string token)
        {
            return CloudConnector.IsLocalToken(token);
        }

        /// <summary>
        /// Shared builder for every information response. A null or empty list skips DataCreate and
        /// sends a response with no entries. Each item's property array is created only when
        /// PropertyData is non-null. For example, two items where the first has three properties
        /// give DataCreate(2) and then PropertyDataCreate(3) on index 0 only. Both arrays are
        /// allocated in message.Buffer before their elements are written.
        /// </summary>
        public void SendInformationResponseInternal(string destination, uint tid, bool isResponse, string rootUri, List<InformationData> data)
        {
            var message = new TransmitBuffer<ProtocolMessage, RoutingInfo>(ProtocolMessage.MessageTypeConstants.InformationMsgType, tid);
            message.Message.Token = _cloudConnector.Token;
            message.Message.Information.MessageType = InformationStruct.MessageTypeConstants.ResponseMessageType;
            var response = message.Message.Information.Response;
            if (data != null && data.Count != 0)
            {
                response.DataCreate(data.Count, message.Buffer);
                for (int i = 0; i < data.Count; i++)
                {
                    var responseData = response.Data(i);
                    var item = data[i];
                    responseData.ChildUri = item.ChildUri;
                    responseData.Type = item.ObjectType;
                    responseData.Name = item.ObjectName;
                    if (item.PropertyData != null)
                    {
                        responseData.PropertyDataCreate(item.PropertyData.Count, message.Buffer);
                        for (int j = 0; j < item.PropertyData.Count; j++)
                        {
                            var propertyData = responseData.PropertyData(j);
                            var propertyItem = item.PropertyData[j];
                            propertyData.Key = propertyItem.Key;
                            propertyData.Name = propertyItem.Name;
                            propertyData.Data = propertyItem.Data;
                        }
                    }
                }
            }
            // Unsolicited responses leave Flags at whatever the new buffer holds; only replies are
            // marked as Response.
            if (isResponse)
            {
                message.Message.Flags = ProtocolMessage.FlagsConstants.Response;
            }
            message.Source = rootUri;
            message.Dest = "/*";
            message.Close();
            // An empty destination means the connector's default Send, which is how the
            // unsolicited overloads route their messages.
            if(!string.IsNullOrEmpty(destination))
            {
                _cloudConnector.Send(destination, message);
            }
            else
            {
                _cloudConnector.Send(message);
            }
        }

        /// <summary>
        /// Inbound entry point, set as the connector's Message callback by Init. The segmenter is
        /// serviced on every call, including the recursive call for a reassembled message. Payloads
        /// that fail Put or Success are dropped without notice, and unknown message types or
        /// sub-types fall through every switch and are ignored.
        /// </summary>
        private void CloudConnectorOnMessage(string source, byte[] data)
        {
            _messageSegmenter.Service();

            var buffer = new ProtocolBuffer();
            if (buffer.Put(data))
            {

                var message =
                    new ReceiveBuffer<ProtocolMessage, RoutingInfo>(buffer);
                if (message.Success())
                {
                    var prot = message.Message;
                    switch (prot.MessageType)
                    {
                        case ProtocolMessage.MessageTypeConstants.HeartbeatMsgType:
                            _cloudInterface.Heartbeat(source, message);
                            break;
                        case ProtocolMessage.MessageTypeConstants.RegistrationMsgType:
                            // Only registration requests reach the interface; registration
                            // responses are dropped here.
                            if (prot.Registration.MessageType == RegistrationStruct.MessageTypeConstants.RequestMessageType)
                            {
                                _cloudInterface.Registration(source, message);
                            }
                            break;

                        case ProtocolMessage.MessageTypeConstants.PanelDefinitionsMsgType:
                            _cloudInterface.PanelDefinitions(source, message);
                            break;

                        case ProtocolMessage.MessageTypeConstants.SignalMsgType:
                            _cloudInterface.Signal(source, message);
                            break;
                        case ProtocolMessage.MessageTypeConstants.SignalSetNormalMsgType:
                            _cloudInterface.SignalSetNormal(source, message);
                            break;
                        case ProtocolMessage.MessageTypeConstants.SignalClearMsgType:
                            _cloudInterface.SignalClear(source, message);
                            break;
                        // Status messages are split by sub-type so the interface sees request,
                        // start and end as separate calls.
                        case ProtocolMessage.MessageTypeConstants.SignalCurrentStatusMsgType: 
                            switch (prot.SignalCurrentStatus.MessageType)
                            {
                                case SignalCurrentStatusStruct.MessageTypeConstants.RequestMessageType:
                                    _cloudInterface.SignalCurrentStatusRequest(source, message);
                                    break;
                                case SignalCurrentStatusStruct.MessageTypeConstants.StartMessageType:
                                    _cloudInterface.SignalCurrentStatusStart(source, message);
                                    break;
                                case SignalCurrentStatusStruct.MessageTypeConstants.EndMessageType:
                                    _cloudInterface.SignalCurrentStatusEnd(source, message);
                                    break;
                            }
                            break;

                        case ProtocolMessage.MessageTypeConstants.InformationMsgType:
                            switch (prot.Information.MessageType)
                            {
                                case InformationStruct.MessageTypeConstants.RequestMessageType:
                                    _cloudInterface.InformationRequest(source, message);
                                    break;
                                case InformationStruct.MessageTypeConstants.ResponseMessageType:
                                    _cloudInterface.InformationResponse(source, message);
                                    break;
                            }
                            break;

                        case ProtocolMessage.MessageTypeConstants.CommandMsgType:
                            // Control commands are refused while FeatureLevel is false: a failed
                            // response goes back to the sender under the command's tid, with the
                            // command's dest as the response source, and the interface is never
                            // called. Responses and broadcast-information commands are not gated.
                            if (RequiresControl(prot.Command.MessageType) && FeatureLevel == false)
                            {
                                SendCommandResponse(source, prot.Tid, message.Dest(), false);
                                break;
                            }
                            switch (prot.Command.MessageType)
                            {
                                case CommandStruct.MessageTypeConstants.ResponseMessageType:
                                    _cloudInterface.CommandResponse(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.SilenceMessageType:
                                    _cloudInterface.CommandSilence(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.ResetMessageType:
                                    _cloudInterface.CommandReset(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.DrillMessageType:
                                    _cloudInterface.CommandDrill(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.DisableMessageType:
                                    _cloudInterface.CommandDisable(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.ActivateMessageType:
                                    _cloudInterface.CommandActivate(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.AckMessageType:
                                    _cloudInterface.CommandAck(source, message);
                                    break;
                                case CommandStruct.MessageTypeConstants.BroadcastInformationMessageType:
                                    _cloudInterface.CommandBroadcastInformation(source, message);
                                    break;
                            }
                            break;

                        case ProtocolMessage.MessageTypeConstants.BlobMsgType:
                            switch (prot.Blob.MessageType)
                            {
                                case BlobStruct.MessageTypeConstants.RequestMessageType:

                                    _cloudInterface.BlobRequest(source, message);
                                    break;
                                case BlobStruct.MessageTypeConstants.ResponseMessageType:

                                    _cloudInterface.BlobResponse(source, message);
                                    break;
                                case BlobStruct.MessageTypeConstants.ReqStatusMessageType:
                                    _cloudInterface.BlobRequestStatus(source, message);
                                    break;
                                case BlobStruct.MessageTypeConstants.AckMessageType:
                                    _cloudInterface.BlobAck(source, message);
                                    break;
                                case BlobStruct.MessageTypeConstants.VersionTokenMessageType:
                                    _cloudInterface.BlobAsyncVersionToken(source, message);
                                    break;
                            }
                            break;


                        // Every segment is acknowledged with its own tid before reassembly.
                        // Received returns null until the message is complete; the rebuilt bytes
                        // then go back through this same method, so a segmented message is
                        // dispatched exactly like an unsegmented one.
                        case ProtocolMessage.MessageTypeConstants.MessageSegmentMsgType:
                            SendMessageAck(source, prot.Tid);
                            var segmentData = _messageSegmenter.Received(source, prot);
                            if (segmentData != null)
                            {
                                CloudConnectorOnMessage(source, segmentData);
                            }
                            break;

                        case ProtocolMessage.MessageTypeConstants.BlobCancelMsgType:
                            _cloudInterface.BlobCancelRequest(source, message);
                            break;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Set as the connector's OnlineChanged callback by Init; the interface receives the new
        /// state as it is.
        /// </summary>
        private void CloudConnectorOnOnlineChanged(bool online)
        {
            _cloudInterface.OnlineChanged(online);
            return;
        }

        /// <summary>
        /// All fresh tids come from the connector, so every send method and every segment share one
        /// sequence.
        /// </summary>
        uint NextTid()
        {
            return _cloudConnector.NextTid();
        }
        /// <summary>
        /// Uses assignment, not +=, so these two handlers replace anything already set on the
        /// connector. Each constructor calls this once.
        /// </summary>
        private void Init()
        {
            _cloudConnector.Message = CloudConnectorOnMessage;
            _cloudConnector.OnlineChanged = CloudConnectorOnOnlineChanged;
        }

        /// <summary>
        /// Lists the six command sub-types that change panel state; CloudConnectorOnMessage refuses
        /// these while FeatureLevel is false.
        /// </summary>
        static bool RequiresControl(uint value)
        {
            var rtn = false;
            switch (value)
            {
                case CommandStruct.MessageTypeConstants.SilenceMessageType:
                case CommandStruct.MessageTypeConstants.ResetMessageType:
                case CommandStruct.MessageTypeConstants.DrillMessageType:
                case CommandStruct.MessageTypeConstants.DisableMessageType:
                case CommandStruct.MessageTypeConstants.ActivateMessageType:
                case CommandStruct.MessageTypeConstants.AckMessageType:
                    rtn = true;
                    break;
            }
            return rtn;
        }
        /// <summary>
        /// Holds reassembly state across inbound calls, keyed by the source passed to Received. The
        /// field initializer runs before any constructor body, so the segmenter exists before Init
        /// wires the inbound callback.
        /// </summary>
        readonly MessageSegmenter _messageSegmenter = new MessageSegmenter();
    }
}
