/*
 * Connects the local client to the router as a route. Incoming buffers are decoded in
 * MessageHandler and dispatched by message type. Some are answered here from the device
 * configuration, version data or router state and then passed to the client or sent back; the rest
 * go straight to Client callbacks. Each outgoing request method takes a transaction id for its
 * destination from TIDManager, builds and closes a TransmitBuffer, routes it at a given priority,
 * and returns the id so the caller can match the reply. A background loop started in the
 * constructor checks the listener-port flag every 500 ms and raises a port-in-use signal when it
 * changes. Configuration changes come back through ApplyCallback, which rebuilds routes under the
 * same lock that guards signal sending.
 */
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.Core.App;
using System;
using System.Net;
using System.Collections.Generic;
using Fenrevel.RennoVex.Util;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network.Client;

/// <summary>
/// Fixed route of type RennoVexServer with an empty name. The router cannot delete it, and it owns
/// the background poll loop, which stays alive until Dispose.
/// </summary>
internal sealed class LocalClientRoute : Route, IDisposable
{
    /// <summary>
    /// Number of license object count entries written into a client information reply; the counts
    /// array returned by CallOnClientInformationRequest must hold at least this many elements.
    /// </summary>
    private const int MaxFeature = 64;

    /// <summary>
    /// Source of the database version and of server configuration reads and writes, and where
    /// passive routes are removed; its ApplyCallback is pointed at this route in the constructor.
    /// </summary>
    private readonly DeviceConfiguration _config;
    private readonly Client _client;
    /// <summary>
    /// Issues the transaction id that every request method returns; built with the same
    /// cancellation token as the poll loop, so Dispose stops both.
    /// </summary>
    private readonly TIDManager _tidManager;
    private readonly bool _demoMode;
    /// <summary>
    /// One token source shared by the poll loop and TIDManager; cancelled first in Dispose.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    /// <summary>
    /// Serializes port-in-use signal sending (poll loop thread) with route rebuilding in
    /// ApplyCallback (configuration path), so a signal is never sent halfway through a route
    /// change.
    /// </summary>
    private readonly object _sync = new();

    /// <summary>
    /// Last reported security error state with its time; SendInternalSignals replays it only while
    /// it is true.
    /// </summary>
    private readonly BooleanWithTime _lastSecurityError = new();

    /// <summary>
    /// Mirror of SslConnection.CannotOpenListenerPort kept by the poll loop; its Time is the
    /// timestamp carried in the port-in-use signal.
    /// </summary>
    public BooleanWithTime CannotConnectToPort { get; } = new();

    public LocalClientRoute(Client client, DeviceConfiguration config, Router router, IApplicationExit exiter, string uri, bool demoMode)
        : base(ObjectTypeId.RennoVexServer, string.Empty, router, exiter, uri)
    {
        _client = client;
        _demoMode = demoMode;
        _config = config;

        // Token captured once so the loop and TIDManager watch the same cancellation.
        CancellationToken token = _cancellationTokenSource.Token;

        _tidManager = new TIDManager(token, exiter);

        // From here on, applying a configuration calls back into this route to add passive or
        // active routes.
        _config.ApplyCallback = ApplyCallback;

        // Fire-and-forget loop: the task is discarded and its outcome is handed to
        // WithLoggingAndStop with the exiter.
        _ = Task.Run(async () =>
        {
            while (!token.IsCancellationRequested)
            {
                // Edge detection: a signal goes out only when the listener flag differs from the
                // stored state. If the flag turns true, State becomes true and one signal with
                // cannotConnect true is sent; later passes with the same value send nothing until
                // it flips back.
                if (CannotConnectToPort.State != SslConnection.CannotOpenListenerPort)
                {
                    CannotConnectToPort.State = SslConnection.CannotOpenListenerPort;
                    SendPortInUseSignal(CannotConnectToPort.State, false);
                }

                try
                {
                    // The delay takes the token, so Cancel in Dispose wakes the loop at once; the
                    // swallowed TaskCanceledException lets the while condition see the
                    // cancellation and exit.
                    await Task.Delay(500, token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }).WithLoggingAndStop(exiter);
    }

    public override bool Deleteable
    {
        get
        {
            return false;
        }
    }

    public override bool IsLocalRoute
    {
        get
        {
            return true;
        }
    }


    public override bool NoBroadcastRelayExternal
    {
        get
        {
            return true;
        }
    }

    public override bool IsLocalClient
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Cancels before base disposal so the poll loop and TIDManager stop producing work while the
    /// route is torn down.
    /// </summary>
    public void Dispose()
    {
        _cancellationTokenSource.Cancel();

        base.Dispose();

        Task.Delay(50).ConfigureAwait(false);
        _cancellationTokenSource?.Dispose();
    }

    /// <summary>
    /// Messages that fail to decode are reported as RT_INVALID_PROTOCOL. Decoded requests aimed at
    /// this server are turned into replies over the same buffer; responses and signals are
    /// forwarded to the client with their transaction id and routing info.
    /// </summary>
    protected override void MessageHandler(ProtocolBuffer message)
    {
        ReceiveBuffer<ProtocolMessage, RoutingInfo> rcvMessage = new(message);

        if (rcvMessage.Success() == true)
        {
            ProtocolMessage protocolMessage = rcvMessage.Message;
            RoutingInfo routingInfo = rcvMessage.RoutingInfo();

            switch (protocolMessage.MessageType)
            {
                #region Routing Responses

                // The incoming buffer is replaced by a VersionResponse built over it, then
                // SendToClientOrBack decides between local delivery and returning it to the
                // requester.
                case MessageTypes.VersionRequest:
                    message = RetrieveVersionInformation(protocolMessage, message);
                    SendToClientOrBack(message, routingInfo, _client.CallOnVersionResponse);
                    break;

                // The reply is a ServerConfiguration message filled from the device configuration.
                case MessageTypes.ServerConfigurationRequest:
                    message = RetrieveConfigurationInformation(protocolMessage, message);
                    SendToClientOrBack(message, routingInfo, _client.CallOnConfigurationResponse);
                    break;

                case MessageTypes.ServerConfigurationResponse:
                    _client.CallOnConfigurationResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                // A ServerConfiguration carries either a set (applied, written and acknowledged)
                // or a queried configuration passed to the client. The router refresh runs in both
                // cases, on a separate task so the handler does not wait for it.
                case MessageTypes.ServerConfiguration:
                    message = FormatConfigurationInformation(protocolMessage, message, routingInfo);
                    SendToClientOrBack(message, routingInfo, _client.CallOnConfigurationResponse);

                    _ = Task.Run(async () =>
                    {
                        await RouterInstance.Refresh(true); //because we just changed our name
                    }).WithLoggingAndStop(Exiter);

                    break;

                // Audio configuration messages and their responses share one client callback.
                case MessageTypes.AudioServerConfiguration:
                case MessageTypes.AudioServerConfigurationResponse:
                    _client.CallOnAudioConfigurationResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Routing Responses

                #region Commands

                // Only the admin accept-invalid-nodes command is answered here, always with RT_OK
                // at UI priority. Every other command is reported back as
                // RT_UNPROCESSED_MESSAGE_TYPE.
                case MessageTypes.Command:
                    if (protocolMessage.Command.MessageType == AdminStruct.MessageEnum && protocolMessage.Command.Admin.Command == AdminStruct.AdminCommandEnum.AC_ACCEPT_INVALID_NODES)
                    {
                        TransmitBuffer<ProtocolMessage, RoutingInfo> reply = new(MessageTypes.CommandResponse, message, protocolMessage); //we can accept any UI broadcast for testing purposes
                        reply.Message.CommandResponse.ResponseType = CommandResponseStruct.ResponseTypeEnum.RT_OK;

                        // Close finalizes the message before its Buffer is sent; every builder in
                        // this class calls Close first.
                        reply.Close();

                        SendBack(reply.Buffer, Router.UIPriority);
                    }
                    else
                    {
                        RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                    }
                    break;

                case MessageTypes.CommandResponse:
                    _client.CallOnCommandResponse(protocolMessage.Tid, protocolMessage, routingInfo); //no need to put back on queue, this was from us...
                    break;

                #endregion Commands

                #region Version

                case MessageTypes.VersionResponse:
                    _client.CallOnVersionResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Version

                #region Signal responses

                // Responses pass protocolMessage.Tid so the client can match them to the id a
                // request method returned. Unsolicited signals (Signal, SignalSetNormal,
                // SignalClear) are forwarded without a tid.
                case MessageTypes.RoutingState:
                    _client.CallOnRoutingState(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Signal responses

                #region Blob Response

                case MessageTypes.BlobResponse:
                    _client.CallOnBlobResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Blob Response

                #region Maintenance

                case MessageTypes.MaintenanceResponse:
                    _client.CallOnMaintenanceResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Maintenance

                #region Signals

                case MessageTypes.Signal:
                    _client.OnSignal(protocolMessage, routingInfo);
                    break;

                case MessageTypes.SignalResponse:
                    _client.OnSignalResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                case MessageTypes.SignalSetNormal:
                    _client.OnSignalSetNormal(protocolMessage, routingInfo);
                    break;

                case MessageTypes.SignalClear:
                    _client.OnSignalClear(protocolMessage, routingInfo);
                    break;

                case MessageTypes.Information:
                    _client.CallOnInformation(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                case MessageTypes.MultipleInformation:
                    _client.CallOnMultipleInformation(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                #endregion Signals

                #region Client Request Info

                // Answers a client information request with values pulled from the client through
                // out parameters. The reported Type is always RennoVexServer, whatever the client
                // returns.
                case MessageTypes.RequestInformation:
                    {
                        _client.CallOnClientInformationRequest(out string name, out string revision, out string uri, out string ip, out uint[] counts);

                        TransmitBuffer<ProtocolMessage, RoutingInfo> response = new(MessageTypes.Information, message, protocolMessage);
                        response.Message.Information.MessageType = ClientInformationStruct.MessageEnum;


                        ClientInformationStruct clientInformation = response.Message.Information.ClientInformation;
                        clientInformation.Name = name;
                        clientInformation.Type = (uint)ObjectTypeId.RennoVexServer;
                        clientInformation.DatabaseRevision = revision;
                        clientInformation.DatabaseServerClientUri = uri;
                        clientInformation.DatabaseServerClientIP = ip;

                        // Creates MaxFeature slots and copies counts[0] through counts[63]; a
                        // shorter counts array throws IndexOutOfRangeException here.
                        clientInformation.LicenseObjectCountCreate(MaxFeature);
                        for (int i = 0; i < MaxFeature; i++)
                            clientInformation.LicenseObjectCount(i, counts[i]);

                        response.Close();

                        // Always returned to the requester with SendBack, not passed through
                        // SendToClientOrBack.
                        SendBack(response.Buffer, Router.UIPriority);
                        break;
                    }

                #endregion Client Request Info

                #region ObjectList

                // MessageType 5 is the value RequestObjectList sends. For it, the router fills its
                // route object list into the buffer and the result is delivered. Any other
                // ObjectList message is treated as a reply and forwarded to the client.
                case MessageTypes.ObjectList:
                    if (protocolMessage.ObjectList.MessageType == 5)
                    {
                        RouterInstance.GetRouteObjectList(message, protocolMessage);

                        SendToClientOrBack(message, routingInfo, _client.CallOnObjectListResponse);
                    }
                    else
                    {
                        _client.CallOnObjectListResponse(protocolMessage.Tid, protocolMessage, routingInfo);
                    }
                    break;

                #endregion ObjectList

                #region MaintenanceRequest

                // The response defaults to MR_FAILED; only MT_REMOVE_PASSIVE is carried out. For
                // it, the prefix is queued for deletion in the router, then removed from the
                // stored configuration, then reported as MR_OK. Any other request type gets an
                // MR_FAILED response.
                case MessageTypes.MaintenanceRequest:
                    {
                        MaintenanceResponseStruct.MaintenanceResponseTypeEnum upType = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_FAILED;

                        if (protocolMessage.MaintenanceRequest.RequestType == MaintenanceRequestStruct.MaintenanceRequestTypeEnum.MT_REMOVE_PASSIVE)
                        {
                            RouterInstance.AddRouteToDelete(protocolMessage.MaintenanceRequest.UriPrefix);
                            _config.RemovePassiveRoute(protocolMessage.MaintenanceRequest.UriPrefix);
                            upType = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_OK;
                        }

                        TransmitBuffer<ProtocolMessage, RoutingInfo> response = new(MessageTypes.MaintenanceResponse, message, protocolMessage);
                        response.Message.MaintenanceResponse.ResponseType = upType;

                        response.Close();

                        SendToClientOrBack(response.Buffer, routingInfo, _client.CallOnMaintenanceResponse);
                        break;
                    }

                #endregion MaintenanceRequest

                case MessageTypes.DatabaseImportCommand:
                    _client.CallOnDatabaseImportCommand(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                case MessageTypes.AsyncRemoteData:
                    _client.CallOnAsyncRemoteData(protocolMessage.Tid, protocolMessage, routingInfo);
                    break;

                // Message types not listed above are reported back as RT_UNPROCESSED_MESSAGE_TYPE.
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

    public override bool Open()
    {
        return base.Open();
    }

    public override bool Close()
    {
        return base.Close();
    }

    /// <summary>
    /// Online as soon as a Uri is assigned; SendToClientOrBack treats an empty Uri as not yet
    /// assigned.
    /// </summary>
    public override bool Online
    {
        get
        {
            return !string.IsNullOrEmpty(Uri);
        }
    }

    /// <summary>
    /// Request pattern shared by all senders below: register a tid for the destination first, so a
    /// reply arriving at any time can be matched, then build, set Dest, close, route and return the
    /// tid.
    /// </summary>
    public uint SendCommand(string destination, SimpleCommandStruct.SimpleCommandEnum command)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = SimpleCommandStruct.MessageEnum;
        request.Message.Command.SimpleCommand.Command = command;
        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint SendCommand(string destination, BACnetCommandStruct.BACnetCommandEnum command)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = BACnetCommandStruct.MessageEnum;
        request.Message.Command.BACnetCommand.Command = command;
        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// The three disable commands are rerouted to the zone-disable overload, with offnormal passed
    /// as the disable flag. PC_DISABLE sets inputs and outputs, PC_ZONE_DISABLE_INPUTS inputs only,
    /// PC_ZONE_DISABLE_OUTPUTS outputs only. Example: PC_ZONE_DISABLE_OUTPUTS with offnormal true
    /// sends Disable=1, Inputs=0, Outputs=1. Each path takes exactly one tid.
    /// </summary>
    public uint SendCommand(string destination, PointCommandStruct.PointCommandEnum command, bool offnormal)
    {
        switch (command)
        {
            case PointCommandStruct.PointCommandEnum.PC_DISABLE:
                return SendCommand(destination, offnormal, true, true);
            case PointCommandStruct.PointCommandEnum.PC_ZONE_DISABLE_INPUTS:
                return SendCommand(destination, offnormal, true, false);
            case PointCommandStruct.PointCommandEnum.PC_ZONE_DISABLE_OUTPUTS:
                return SendCommand(destination, offnormal, false, true);
        }

        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = PointCommandStruct.MessageEnum;
        request.Message.Command.PointCommand.Command = command;
        request.Message.Command.PointCommand.OffNormal = offnormal ? (byte)1 : (byte)0;

        // Allocates a single zone slot; no zone value is written to it, unlike SendManualCommand.
        request.Message.Command.PointCommand.ZonesCreate(1);

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Sends a point command for explicit zones. The zone count comes from the list and zones are
    /// written in list order, each cast to uint, so -1 becomes 4294967295. An empty list sends zero
    /// zones; a null list throws.
    /// </summary>
    public uint SendManualCommand(string destination, PointCommandStruct.PointCommandEnum command, bool offnormal, List<int> zones)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = PointCommandStruct.MessageEnum;
        request.Message.Command.PointCommand.Command = command;
        request.Message.Command.PointCommand.OffNormal = offnormal ? (byte)1 : (byte)0;

        request.Message.Command.PointCommand.ZonesCreate(zones.Count);
        int counter = 0;
        foreach (int zone in zones)
        {
            request.Message.Command.PointCommand.Zones(counter, (uint)zone);
            counter++;
        }
        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint SendSmokeControlEnable(string destination, bool enable)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = SmokeControlEnableCommandStruct.MessageEnum;
        // The bool maps to SC_ENABLE when true and SC_DISABLE when false.
        request.Message.Command.SmokeControlEnableCommand.Command = enable ? SmokeControlEnableCommandStruct.SimpleCommandEnum.SC_ENABLE : SmokeControlEnableCommandStruct.SimpleCommandEnum.SC_DISABLE;

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Each bool is encoded as a byte, 1 for true and 0 for false.
    /// </summary>
    public uint SendCommand(string destination, bool disable, bool inputs, bool outputs)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = ZoneDisableCommandStruct.MessageEnum;
        request.Message.Command.ZoneDisableCommand.Disable = disable ? (byte)1 : (byte)0;
        request.Message.Command.ZoneDisableCommand.Inputs = inputs ? (byte)1 : (byte)0;
        request.Message.Command.ZoneDisableCommand.Outputs = outputs ? (byte)1 : (byte)0;

        request.Dest = destination;


        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Remote mode and keypress commands, like Clear, go out at EventPriority; the other requests
    /// use UIPriority.
    /// </summary>
    public uint RemoteEnable(string destination, bool enable, bool unlimited)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = RemoteModeCommandStruct.MessageEnum;
        request.Message.Command.RemoteModeCommand.Enable = enable ? (byte)1 : (byte)0;
        request.Message.Command.RemoteModeCommand.Unlimited = unlimited ? (byte)1 : (byte)0;

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.EventPriority);

        return tid;
    }

    public uint RemoteKeypress(string destination, RemoteKeypressCommandStruct.KeyPressEnum key)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = RemoteKeypressCommandStruct.MessageEnum;
        request.Message.Command.RemoteKeypressCommand.Key = key;

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.EventPriority);

        return tid;
    }

    /// <summary>
    /// The signal being acknowledged is identified by its type, id and time together; the type is
    /// sent as its uint value.
    /// </summary>
    public uint SendAck(string destination, SignalTypeId signalType, DateTime time, string signalId)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = AckCommandStruct.MessageEnum;

        AckCommandStruct ack = request.Message.Command.AckCommand;
        ack.SignalType = (uint)signalType;
        ack.SignalId = signalId;
        ack.SignalTime = time;

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint RequestVersion(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.VersionRequest, tid);
        request.Dest = destination;
        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint RequestServerConfiguration(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.ServerConfigurationRequest, tid);
        // Mode M_ALL asks for the whole configuration; the audio request below does the same.
        request.Message.ServerConfigurationRequest.Mode = ServerConfigurationRequestStruct.ModeEnum.M_ALL;
        request.Dest = destination;
        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint AudioRequestServerConfiguration(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.AudioServerConfigurationRequest, tid);
        request.Message.AudioServerConfigurationRequest.Mode = AudioServerConfigurationRequestStruct.ModeEnum.M_ALL;
        request.Dest = destination;
        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Reuses the caller's buffer. The router's name table is updated from the addressing section
    /// first. The message is re-serialized with a fresh tid and Set=1, so the receiver's
    /// FormatConfigurationInformation treats it as a set. A new header holding only Dest is
    /// attached before msg itself is routed.
    /// </summary>
    public uint SetServerConfiguration(string destination, ProtocolBuffer msg, ProtocolMessage configMessage)
    {
        RouterInstance.RouteName(configMessage.ServerConfiguration.Addressing.UriPrefix, configMessage.ServerConfiguration.Addressing.DeviceName);

        uint tid = _tidManager.Add(destination);

        bool keepData = true;

        RoutableBuffer buffer = new(msg, 20);
        configMessage.Tid = tid;
        configMessage.ServerConfiguration.Set = 1;
        configMessage.To(ref keepData);
        ProtocolBuffer headerMsg = new(); //fill in an empty header to send along
        new RoutingInfo(headerMsg) { Dest = destination }.To(ref keepData);
        buffer.RoutingInfo = headerMsg;

        RouteTo(msg, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Same rebuild as SetServerConfiguration for the audio configuration, except that no Set flag
    /// is written.
    /// </summary>
    public uint AudioSetServerConfiguration(string destination, ProtocolBuffer msg, ProtocolMessage configMessage)
    {
        RouterInstance.RouteName(configMessage.AudioServerConfiguration.Addressing.UriPrefix, configMessage.AudioServerConfiguration.Addressing.DeviceName);

        uint tid = _tidManager.Add(destination);

        bool keepData = true;

        RoutableBuffer buffer = new(msg, 20);
        configMessage.Tid = tid;
        configMessage.To(ref keepData);
        ProtocolBuffer headerMsg = new(); //fill in an empty header to send along
        new RoutingInfo(headerMsg) { Dest = destination }.To(ref keepData);
        buffer.RoutingInfo = headerMsg;

        RouteTo(msg, Router.UIPriority);

        return tid;
    }

    public uint SendBlobRequest(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.BlobRequest, tid);
        request.Dest = destination;
        request.Close();
        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint Accept(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.Command, tid);

        request.Message.Command.MessageType = AdminStruct.MessageEnum;
        request.Message.Command.Admin.Command = AdminStruct.AdminCommandEnum.AC_ACCEPT_INVALID_NODES;

        request.Dest = destination;

        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    public uint RequestInformation(string destination, RequestInformationStruct.RequestTypeEnum request)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> requestMessage = new(MessageTypes.RequestInformation, tid);

        requestMessage.Message.RequestInformation.RequestType = request;

        requestMessage.Dest = destination;

        requestMessage.Close();

        RouteTo(requestMessage.Buffer, Router.UIPriority);

        return tid;
    }

    public uint RequestObjectList(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> requestMessage = new(MessageTypes.ObjectList, tid);

        requestMessage.Message.ObjectList.MessageType = 5;

        requestMessage.Dest = destination;

        requestMessage.Close();

        RouteTo(requestMessage.Buffer, Router.UIPriority);

        return tid;
    }

    public uint SendDatabaseImportCommand(string destination)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> message = new(MessageTypes.DatabaseImportCommand, tid);

        message.Message.DatabaseImportCommand.Source = Uri;

        message.Dest = destination;

        message.Close();

        RouteTo(message.Buffer, Router.UIPriority);
        return tid;
    }

    public uint SendRemovePassiveRouteCommand(string destination, string toRemove)
    {
        uint tid = _tidManager.Add(destination);
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.MaintenanceRequest, tid);
        request.Message.MaintenanceRequest.RequestType = MaintenanceRequestStruct.MaintenanceRequestTypeEnum.MT_REMOVE_PASSIVE;
        request.Message.MaintenanceRequest.UriPrefix = toRemove;

        request.Dest = destination;
        request.Close();

        RouteTo(request.Buffer, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Same rebuild as SetServerConfiguration for any prepared request, without the router name
    /// update or Set flag; only Tid and Dest are replaced.
    /// </summary>
    public uint ChangeInformation(string destination, ProtocolBuffer msg, ProtocolMessage request)
    {
        uint tid = _tidManager.Add(destination);

        bool keepData = true;

        RoutableBuffer buffer = new(msg, 20);
        request.Tid = tid;
        request.To(ref keepData);
        ProtocolBuffer headerMsg = new(); //fill in an empty header to send along
        new RoutingInfo(headerMsg) { Dest = destination }.To(ref keepData);
        buffer.RoutingInfo = headerMsg;

        RouteTo(msg, Router.UIPriority);

        return tid;
    }

    /// <summary>
    /// Clears a signal with normal scope. It uses tid 0 and registers nothing with TIDManager, so
    /// no reply is tracked; it returns nothing and goes out at EventPriority.
    /// </summary>
    public void Clear(string uri, SignalTypeId signalType, string signalId)
    {
        TransmitBuffer<ProtocolMessage, RoutingInfo> message = new(MessageTypes.SignalClear, 0);

        SignalClearStruct clear = message.Message.SignalClear;
        clear.Scope = SignalClearStruct.SignalClearScopeEnum.SCS_NORMAL;
        clear.SignalId = signalId;
        clear.SignalType = (uint)signalType;

        message.Dest = uri;

        message.Close();

        RouteTo(message.Buffer, Router.EventPriority);
    }

    /// <summary>
    /// Replays only the error states that are currently true, for example a port-in-use signal
    /// while the listener cannot open. It then marks this route online in the router and always
    /// returns true.
    /// </summary>
    public override bool SendInternalSignals(bool currentSignal, RoutingInfo routingInfo)
    {
        if (_lastSecurityError.State)
            SendSecuritySignal(_lastSecurityError.State, currentSignal, routingInfo);


        if (CannotConnectToPort.State)
            SendPortInUseSignal(CannotConnectToPort.State, currentSignal, routingInfo);

        RouterInstance.RoutingOnline(this, true);

        return true;
    }

    #region Client

    private ProtocolBuffer RetrieveVersionInformation(ProtocolMessage incoming, ProtocolBuffer data)
    {
        // The third version component is discarded; only major, minor and build go into the reply,
        // with the database version from the configuration.
        Util.VersionInfo.Get(out int major, out int minor, out _, out int build);

        // The response is built over the incoming buffer and message, so the reply reuses the
        // request's data.
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.VersionResponse, data, incoming);
        ProtocolMessage protocolMessage = request.Message;
        protocolMessage.VersionResponse.Major = (uint)major;
        protocolMessage.VersionResponse.Minor = (uint)minor;
        protocolMessage.VersionResponse.Build = (uint)build;
        protocolMessage.VersionResponse.DBVersion = _config.DBVersion;
        
         request.Close();

        return request.Buffer;
    }

    private ProtocolBuffer FormatConfigurationInformation(ProtocolMessage incoming, ProtocolBuffer data, RoutingInfo routingInfo)
    {
        if (incoming.ServerConfiguration.Set != 0) //the set to zero value is the state that we were asking for the server's configuration
        {
            _config.SetConfiguration(incoming.ServerConfiguration);
            _config.Write();
            // The listener port is stored as a uint in the message and narrowed to int for the
            // router.
            RouterInstance.Port = (int)incoming.ServerConfiguration.Addressing.Port;
            //we need to prepare and send an ACK to the UI because we have made changes
            TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.ServerConfigurationResponse, data, incoming);
            request.Close();
            return request.Buffer;
        }
        else
        {
            // A query result is handed to the client here, and the unchanged buffer is returned,
            // so the caller's SendToClientOrBack handles it again.
            _client.CallOnConfigurationResponse(incoming.Tid, incoming, routingInfo);

            return data;
        }
    }

    private ProtocolBuffer RetrieveConfigurationInformation(ProtocolMessage incoming, ProtocolBuffer data)
    {
        TransmitBuffer<ProtocolMessage, RoutingInfo> request = new(MessageTypes.ServerConfiguration, data, incoming);
        ProtocolMessage protocolMessage = request.Message;
        // The configuration fills the ServerConfiguration section of the outgoing message in
        // place.
        _config.GetConfiguration(protocolMessage.ServerConfiguration);

        request.Close();

        return request.Buffer;
    }
    #endregion Client

    #region Router

    /// <summary>
    /// Records a new security error state and signals only on change, so repeated identical reports
    /// send nothing.
    /// </summary>
    private void HandleSecuritySignal(bool securityError)
    {
        if (securityError != _lastSecurityError.State)
        {
            _lastSecurityError.State = securityError;

            SendSecuritySignal(securityError, false);
        }
    }

    private static void SendSecuritySignal(bool securityError, bool currentSignal, RoutingInfo routingInfo = null)
    {
    }

    /// <summary>
    /// Sends under _sync with an empty source id, this router's name and the time from
    /// CannotConnectToPort. routingInfo is null from the poll loop and is the requester's routing
    /// info when replayed by SendInternalSignals.
    /// </summary>
    private void SendPortInUseSignal(bool cannotConnect, bool currentSignal, RoutingInfo routingInfo = null)
    {
        lock (_sync)
            SendSignal(string.Empty, ObjectTypeId.RennoVexServer, RouterInstance.Name, SignalTypeId.ClientPortInUse, string.Empty, Localization.Resources.Cannot_listen_for_clients_on_port_32002_Please_fix_problem_and_reboot, cannotConnect, CannotConnectToPort.Time, routingInfo);
    }

    /// <summary>
    /// Rebuilds server routes after a configuration is applied. backup holds the existing routes
    /// keyed by UriPrefix. A configured prefix found there is removed from backup and gets no new
    /// route; a missing one gets a PassiveRoute if its address compares equal to IPAddress.Any,
    /// otherwise an ActiveRoute. An entry with this route's own Uri and a specific address is
    /// skipped, and non-server entries are ignored.
    /// </summary>
    private void ApplyCallback(Dictionary<string, Route> backup, List<RoutingConfiguration> routingConfiguration)
    {
        // Just need to do this so we don't disconnect on a config change.
        lock (_sync)
        {
            foreach (RoutingConfiguration configuration in routingConfiguration)
            {
                if (ObjectTypes.Get(configuration.Type).IsServer() || configuration.Type == ObjectTypeId.RennoVexServer)
                {
                    if (configuration.EndPoint.Address == IPAddress.Any)
                    {
                        if (backup.ContainsKey(configuration.UriPrefix))
                        {
                            backup.Remove(configuration.UriPrefix);
                        }
                        else
                        {
                            PassiveRoute newRoute = new(configuration.Type, string.Empty, RouterInstance, Exiter, configuration.UriPrefix);
                            RouterInstance.Add(newRoute);
                        }
                    }
                    else
                    {
                        if (configuration.UriPrefix != Uri)
                        {
                            if (backup.ContainsKey(configuration.UriPrefix))
                            {
                                backup.Remove(configuration.UriPrefix);
                            }
                            else
                            {
                                // The second argument is true only when the configured type is
                                // RennoVexServer.
                                ActiveRoute newRoute = new(configuration.Type, configuration.Type == ObjectTypeId.RennoVexServer, configuration.EndPoint, Exiter, string.Empty, RouterInstance, configuration.UriPrefix);
                                RouterInstance.Add(newRoute);
                            }
                        }
                    }
                }
            }
            RouterInstance.SignalRequest.SignalOnlineHook(this, true); // force a signal resync in all controllers.
        }
    }

    #endregion Router

    #region Private

    /// <summary>
    /// Delivers a reply to the local client when no Uri is assigned yet or when the request came
    /// from this route's own Uri; every other case is sent back at UI priority. The callback
    /// receives the original routingInfo.
    /// </summary>
    private void SendToClientOrBack(ProtocolBuffer message, RoutingInfo routingInfo, Action<uint, ProtocolMessage, RoutingInfo> onResponse)
    {
        if (string.IsNullOrEmpty(Uri) || //our URI hasn't been assigned yet, so this is for the client
            routingInfo.Source == Uri) //we asked for it, so someone else is asking us...
        {
            ProtocolMessage response = new(message);

            //we need to swap source and dest routing info
            bool keepData = true;
            ProtocolBuffer routingMessage = new();
            // Moves the read position past the routable header so From parses the protocol message
            // from the body.
            message.ReadPosition = RoutableBuffer.RoutableHeaderSize;
            response.From(ref keepData);
            RoutingInfo newRouting = new(routingMessage);
            newRouting.Dest = routingInfo.Source;
            newRouting.Source = routingInfo.Dest;

            onResponse.Invoke(response.Tid, response, routingInfo);
        }
        else
        {
            SendBack(message, Router.UIPriority);
        }
    }

    #endregion Private
}
