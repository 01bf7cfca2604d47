/*
 * Connects a Client protocol engine to the application's ICommsInterface in both directions. Most
 * outgoing requests pass straight to Client. Configuration and information changes are first
 * packed here into a ProtocolMessage over a fresh ProtocolBuffer. The Client is built with this
 * object as its IInternalCommsInterface, so replies and pushed data come back through the explicit
 * interface methods. Those methods unpack ProtocolMessage fields into plain types such as
 * VersionInfo, RouteInfo, Information, ObjectListData and RemoteLcdData, then forward them to the
 * ICommsInterface given at construction. The only state is the two readonly references, and each
 * send method returns whatever uint Client returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.Client
{
    public sealed class ClientComms : IInternalCommsInterface, IDisposable
    {
        /// <summary>
        /// Receives every decoded callback; it is assigned before _client is created, so it is
        /// already set if Client calls back through this object during its own construction.
        /// </summary>
        readonly ICommsInterface _interface;
        readonly Client _client;

        public ClientComms(ICommsInterface cinterface, IApplicationExit exiter,
            bool demoMode, bool studioClient, bool ackFollowsPanel, params string[] specialBlobPaths)
        {
            _interface = cinterface;
            // Passing this makes the explicit IInternalCommsInterface methods below the path by
            // which Client reports everything it receives.
            _client = new Client(this, exiter, demoMode, studioClient, ackFollowsPanel, specialBlobPaths);
        }

        // must be called for proper cleanup
        public void Dispose()
        {
            _client?.Dispose();
        }

        public uint SendCommand(string destination, SimpleCommandStruct.SimpleCommandEnum command)
        {
            return _client.SendCommand(destination, command);
        }

        public uint SendCommand(string destination, BACnetCommandStruct.BACnetCommandEnum command)
        {
            return _client.SendCommand(destination, command);
        }

        public uint SendCommand(string destination, PointCommandStruct.PointCommandEnum command, bool offnormal)
        {
            return _client.SendCommand(destination, command, offnormal);
        }

        public uint SendManualCommand(string destination, PointCommandStruct.PointCommandEnum command,
            bool offnormal, List<int> zones)
        {
            return _client.SendManualCommand(destination, command, offnormal, zones);
        }

        public uint SendSmokeControlEnable(string destination, bool enable)
        {
            return _client.SendSmokeControlEnable(destination, enable);
        }

        public uint RemoteEnable(string destination, bool enable, bool unlimited)
        {
            return _client.RemoteEnable(destination, enable, unlimited);
        }

        public uint RemoteKeypress(string destination, KeypadKey key)
        {
            return _client.RemoteKeypress(destination, key);
        }

        public uint SendAck(string destination, SignalTypeId signalType, DateTime time, string signalId)
        {
            return _client.SendAck(destination, signalType, time, signalId);
        }

        public uint RequestVersion(string destination)
        {
            return _client.RequestVersion(destination);
        }

        public uint RequestServerConfiguration(string destination)
        {
            return _client.RequestServerConfiguration(destination);
        }

        public uint SetServerConfiguration(string destination, string DBVersion,
            string cloudUserName, string cloudPassword, string PanelDatabasePassword,
            LocalAddressing addressing, RouteInfo[] routingInfo)
        {
            // Each configuration message gets its own buffer, and the buffer travels with the
            // message to Client because nested lists are allocated inside it.
            ProtocolBuffer buffer = new ProtocolBuffer();
            ProtocolMessage command = new ProtocolMessage(buffer);

            command.MessageType = MessageTypes.ServerConfiguration;
            command.ServerConfiguration.DBVersion = DBVersion;
            command.ServerConfiguration.Addressing.UriPrefix = addressing.UriPrefix;
            command.ServerConfiguration.Addressing.Port = (uint)addressing.Port;
            command.ServerConfiguration.Addressing.DeviceName = addressing.DeviceName;
            command.ServerConfiguration.Addressing.IPAddress = addressing.IPAddress;

            // The list must be created at its final length before RoutingList(i) can be filled; an
            // empty routingInfo sends an empty list, and a null one throws at Length.
            command.ServerConfiguration.RoutingListCreate(routingInfo.Length, buffer);
            for (var i = 0; i < routingInfo.Length; ++i)
            {
                RoutingListStruct item = command.ServerConfiguration.RoutingList(i);
                RouteInfo source = routingInfo[i];
                item.IPOrNetBiosName = source.IPOrNetBIOSName;
                item.Password = source.Password;
                item.Username = source.Username;
                // Port and Type are cast to uint for the wire; OnConfigurationResponse casts them
                // back to int and ObjectTypeId.
                item.Port = (uint)source.Port;
                item.Type = (uint)source.Type;
                // A null prefix is sent as an empty string.
                item.UriPrefix = source.UriPrefix != null ? source.UriPrefix : string.Empty;
            }
            command.ServerConfiguration.CloudUserName = cloudUserName;
            command.ServerConfiguration.CloudPassword = cloudPassword;
            command.ServerConfiguration.PanelDatabasePassword = PanelDatabasePassword;

            return _client.SetServerConfiguration(destination, buffer, command);
        }

        public uint AudioRequestServerConfiguration(string destination)
        {
            return _client.AudioRequestServerConfiguration(destination);
        }

        public uint AudioSetServerConfiguration(string destination, string DBVersion,
            LocalAddressing addressing, int SIPPort, SipInfo[] sipNames)
        {
            ProtocolBuffer buffer = new ProtocolBuffer();
            ProtocolMessage command = new ProtocolMessage(buffer);

            command.MessageType = MessageTypes.AudioServerConfiguration;
            command.AudioServerConfiguration.DBVersion = DBVersion;
            command.AudioServerConfiguration.Addressing.IPAddress = addressing.IPAddress;
            command.AudioServerConfiguration.Addressing.UriPrefix = addressing.UriPrefix;
            command.AudioServerConfiguration.Addressing.Port = (uint)addressing.Port;
            command.AudioServerConfiguration.Addressing.DeviceName = addressing.DeviceName;
            command.AudioServerConfiguration.SIPPort = SIPPort;
            // As with the routing list, the SIP list is sized once from sipNames.Length before its
            // entries are written by index.
            command.AudioServerConfiguration.SIPConnectionsCreate(sipNames.Length, buffer);
            for (var i = 0; i < sipNames.Length; ++i)
            {
                command.AudioServerConfiguration.SIPConnections(i).Route = sipNames[i].Route;
                command.AudioServerConfiguration.SIPConnections(i).Name = sipNames[i].Name;
                command.AudioServerConfiguration.SIPConnections(i).IPAddress = sipNames[i].IPAddress;
            }
            return _client.AudioSetServerConfiguration(destination, buffer, command);
        }

        public uint SendBlobRequest(string destination)
        {
            return _client.SendBlobRequest(destination);
        }

        public uint SendRemovePassiveRouteCommand(string destination, string toRemove)
        {
            return _client.SendRemovePassiveRouteCommand(destination, toRemove);
        }

        public uint Accept(string destination)
        {
            return _client.Accept(destination);
        }

        public void LocalAck(string uri, SignalTypeId signalType, string signalId)
        {
            _client.LocalAck(uri, signalType, signalId);
        }

        public void Clear(string uri, SignalTypeId signalType, string signalId)
        {
            _client.Clear(uri, signalType, signalId);
        }

        public uint RequestInformation(string destination)
        {
            // Single and multiple requests share Client.RequestInformation and differ only in the
            // request type passed.
            return _client.RequestInformation(destination, RequestInformationStruct.RequestTypeEnum.RIS_SINGLE);
        }

        public uint RequestMultipleInformation(string destination)
        {
            return _client.RequestInformation(destination, RequestInformationStruct.RequestTypeEnum.RIS_MULTIPLE);
        }

        public uint ChangeInformation(string destination, Information information)
        {
            ProtocolBuffer buffer = new ProtocolBuffer();
            ProtocolMessage command = new ProtocolMessage(buffer);

            command.MessageType = MessageTypes.Information;
            // PropertyTransfer writes the Information object into the message's information
            // section, using the same buffer for any nested data.
            PropertyTransfer.TransferInformation(buffer, command.Information, information);

            return _client.ChangeInformation(destination, buffer, command);
        }

        public uint ChangeMultipleInformation(string destination, MultipleInformation data)
        {
            ProtocolBuffer buffer = new ProtocolBuffer();
            ProtocolMessage command = new ProtocolMessage(buffer);

            command.MessageType = MessageTypes.MultipleInformation;
            // Both parallel lists are sized from data.Data.Count, and index i pairs an object
            // entry with its information. OnMultipleInformation relies on the same pairing on the
            // way back. An empty Data sends two empty lists.
            command.MultipleInformation.Objects.ObjectListInfoCreate(data.Data.Count, buffer);
            command.MultipleInformation.Items.InformationInfoCreate(data.Data.Count, buffer);

            for (var i = 0; i < data.Data.Count; ++i)
            {
                ObjectListEntryStruct objectItem = command.MultipleInformation.Objects.ObjectListInfo(i);
                InformationStruct informationItem = command.MultipleInformation.Items.InformationInfo(i);

                objectItem.UriPrefix = data.Data[i].ObjectItem.URI;
                objectItem.Name = data.Data[i].ObjectItem.Name;
                objectItem.Type = (uint)data.Data[i].ObjectItem.Type;

                PropertyTransfer.TransferInformation(buffer, informationItem, data.Data[i].InformationItem);
            }

            // Single and multiple changes share Client.ChangeInformation; the MessageType set
            // above tells them apart.
            return _client.ChangeInformation(destination, buffer, command);
        }

        public uint RequestObjectList(string destination)
        {
            return _client.RequestObjectList(destination);
        }

        public uint SendDatabaseImportCommand(string destination)
        {
            return _client.SendDatabaseImportCommand(destination);
        }

        public void CreateLocalSignal(string address, ObjectTypeId objectType, string objectName,
            SignalTypeId signalType, string signalName, string signalId, bool offNormal, bool panelAck)
        {
            _client.CreateLocalSignal(address, objectType, objectName, signalType, signalName, signalId, offNormal, panelAck);
        }

        public void DemoSendSignal(string address, ObjectTypeId objectType, string objectName,
            SignalTypeId signalType, string signalName, bool offNormal)
        {
            _client.DemoSendSignal(address, objectType, objectName, signalType, signalName, offNormal);
        }

        public void DemoSendSignal(string address, SignalTypeId signalType, string signalName, bool offNormal)
        {
            _client.DemoSendSignal(address, signalType, signalName, offNormal);
        }

        public void DemoClear()
        {
            _client.DemoClear();
        }

        void IInternalCommsInterface.OnSignalUpdate(Signal s)
        {
            _interface.OnSignalUpdate(s);
        }

        void IInternalCommsInterface.OnSignalDelete(Signal s)
        {
            _interface.OnSignalDelete(s);
        }

        void IInternalCommsInterface.OnSignalResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            // Only the response code, scope and source are forwarded; tid is not passed on.
            _interface.OnSignalResponse(msg.SignalResponse.ResponseCode, msg.SignalResponse.Scope, routingInfo.Source);
        }

        void IInternalCommsInterface.OnCommandResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            // Notification-class results go to OnAddRemoveNotifyDone with a success flag. Every
            // other response type becomes NoError for RT_OK and Failed otherwise, so an
            // unrecognised type reports Failed.
            switch (msg.CommandResponse.ResponseType)
            {
                case CommandResponseStruct.ResponseTypeEnum.RT_SET_NOTIFICATION_CLASS_DONE:
                    _interface.OnAddRemoveNotifyDone(tid, true);
                    break;

                case CommandResponseStruct.ResponseTypeEnum.RT_SET_NOTIFICATION_CLASS_FAILURE:
                    _interface.OnAddRemoveNotifyDone(tid, false);
                    break;

                default:
                    _interface.OnCommandResponse(tid, msg.CommandResponse.ResponseType == CommandResponseStruct.ResponseTypeEnum.RT_OK ? CommandResponse.NoError : CommandResponse.Failed);
                    break;
            }
        }

        void IInternalCommsInterface.OnVersionResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            var item = new VersionInfo()
            {
                Major = msg.VersionResponse.Major,
                Minor = msg.VersionResponse.Minor,
                Build = msg.VersionResponse.Build,
                PanelType = msg.VersionResponse.PanelType,
                DBVersionInfo = msg.VersionResponse.DBVersion
            };
            _interface.OnVersionInfo(tid, item);
        }

        void IInternalCommsInterface.OnRoutingState(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            // The source comes from the routing info, not the message body.
            _interface.OnRoutingState(tid, ToRoutingState(msg.RoutingState.ResponseType), routingInfo.Source);
        }

        /// <summary>
        /// A route that came online is a device connection; one that is down, offline or unknown
        /// gives no response; a protocol or message type it cannot handle is an invalid response.
        /// </summary>
        private static RoutingState ToRoutingState(RoutingStateStruct.ResponseTypeEnum state)
        {
            switch (state)
            {
                case RoutingStateStruct.ResponseTypeEnum.RT_ROUTE_CAME_ONLINE:
                    return RoutingState.DeviceConnection;
                case RoutingStateStruct.ResponseTypeEnum.RT_INVALID_PROTOCOL:
                case RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE:
                    return RoutingState.InvalidResponse;
                default:
                    return RoutingState.NoResponseReceived;
            }
        }

        void IInternalCommsInterface.OnConfigurationResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            // A ServerConfigurationResponse only acknowledges a SetServerConfiguration, so just
            // tid is reported; any other message is treated as a full configuration and decoded
            // below.
            if (MessageTypes.ServerConfigurationResponse == msg.MessageType)
            {
                _interface.OnConfigurationResponse(tid);
                return;
            }

            var addressing = new LocalAddressing();
            var count = msg.ServerConfiguration.RoutingListLength();
            var routing = new RouteInfo[count];

            addressing.UriPrefix = msg.ServerConfiguration.Addressing.UriPrefix;
            addressing.Port = (int)msg.ServerConfiguration.Addressing.Port;
            addressing.DeviceName = msg.ServerConfiguration.Addressing.DeviceName;
            addressing.IPAddress = msg.ServerConfiguration.Addressing.IPAddress;

            // Mirrors the packing in SetServerConfiguration, casting the wire uint port and type
            // back to int and ObjectTypeId.
            for (var i = 0; i < count; ++i)
            {
                var item = new RouteInfo();
                routing[i] = item;
                RoutingListStruct source = msg.ServerConfiguration.RoutingList(i);
                item.IPOrNetBIOSName = source.IPOrNetBiosName;
                item.Password = source.Password;
                item.Username = source.Username;
                item.Port = (int)source.Port;
                item.Type = (ObjectTypeId)source.Type;
                item.UriPrefix = source.UriPrefix;
            }

            _interface.OnConfigurationResponse(tid, addressing, routing);
        }

        void IInternalCommsInterface.OnAudioConfigurationResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            // The audio acknowledgement is reported through the same OnConfigurationResponse(tid)
            // as the server one. A full audio configuration is decoded into the SIP port plus one
            // SipInfo per connection.
            if (MessageTypes.AudioServerConfigurationResponse == msg.MessageType)
            {
                _interface.OnConfigurationResponse(tid);
                return;
            }

            var count = msg.AudioServerConfiguration.SIPConnectionsLength();
            var routing = new SipInfo[count];
            var port = msg.AudioServerConfiguration.SIPPort;

            for (var i = 0; i < count; ++i)
            {
                routing[i] = new SipInfo()
                {
                    Route = msg.AudioServerConfiguration.SIPConnections(i).Route,
                    Name = msg.AudioServerConfiguration.SIPConnections(i).Name,
                    IPAddress = msg.AudioServerConfiguration.SIPConnections(i).IPAddress
                };
            }

            _interface.OnAudioConfigurationResponse(tid, port, routing);
        }

        void IInternalCommsInterface.OnBlobResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            byte[] data = null;
            // An empty payload is reported as null data, not an empty array; success depends only
            // on BR_OK, whether or not data came.
            if (msg.BlobResponse.DataLength() != 0)
            {
                data = msg.BlobResponse.Data();
            }

            _interface.OnBlobResponse(tid, msg.BlobResponse.ResponseCode == BlobResponseStruct.BlobResponseEnum.BR_OK, data);
        }

        void IInternalCommsInterface.OnMaintenanceResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            _interface.OnMaintenanceResponse(tid, msg.MaintenanceResponse.ResponseType);
        }

        void IInternalCommsInterface.OnInformation(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            InformationStruct msgInformation = msg.Information;

            // Client information goes to its own callback and skips all the object decoding below.
            if (msgInformation.MessageType == ClientInformationStruct.MessageEnum)
            {
                ClientInformationStruct msgClient = msg.Information.ClientInformation;

                var response = routingInfo.Source;
                var client = new ClientInformation()
                {
                    Name = msgClient.Name,
                    DatabaseRevision = msgClient.DatabaseRevision,
                    DatabaseServerClientUri = msgClient.DatabaseServerClientUri,
                    DatabaseServerClientIP = msgClient.DatabaseServerClientIP
                };

                // Copies all MaxFeature (64) counts, so after decoding the dictionary holds every
                // key from 0 to 63.
                for (var i = 0; i < ClientInformation.MaxFeature; ++i)
                {
                    client.LicenseObjectCount[i] = (int)msgClient.LicenseObjectCount(i);
                }

                _interface.OnClientInformation(tid, client);
                return;
            }

            var source = routingInfo.Source;

            var msgClientInfo = new Information()
            {
                Type = (ObjectTypeId)msgInformation.Type,
                Name = msgInformation.Name
            };

            // StringProperties stays null when the message carries no string items.
            if (msgInformation.StringDataLength() != 0)
            {
                var message = new List<InformationStringPropertyItem>();
                msgClientInfo.StringProperties = message;
                for (var i = 0; i < msgInformation.StringDataLength(); ++i)
                {
                    StringDataItemStruct item = msgInformation.StringData(i);
                    var prop = new InformationStringPropertyItem()
                    {
                        ItemName = item.ItemName
                    };

                    // A value longer than the 15-character marker "$$objectTYPE$$ " that starts
                    // with it holds a type number. For example, "$$objectTYPE$$ 5" parses 5 and
                    // adds 0x03000000 to give ObjectTypeId 0x03000005, and the value is replaced
                    // by that type's Name. A non-numeric suffix makes int.Parse throw. Any other
                    // value is copied unchanged.
                    if ((item.ItemValue.Length > 15) && (item.ItemValue.Substring(0, 15) == "$$objectTYPE$$ "))
                    {
                        ObjectType ty = Fenrevel.RennoVex.StaticTypes.ObjectTypes.Get(
                            (ObjectTypeId)(int.Parse(item.ItemValue.Substring(15), CultureInfo.InvariantCulture) + 0x03000000));
                        prop.ItemValue = ty.Name;
                    }
                    else
                    {
                        prop.ItemValue = item.ItemValue;
                    }

                    prop.PropertyID = item.PropertyID;
                    prop.DataType = item.DataType;

                    message.Add(prop);
                }
            }

            // String properties are decoded before this switch, so they are built for every
            // message type, including a write success that discards them.
            switch (msgInformation.MessageType)
            {
                case InformationErrorStruct.MessageEnum:
                    PropertyTransfer.TransferInformation(msgClientInfo, msgInformation);

                    // An error of BadChangeInfo answers a change request and is reported as a
                    // failed change; other errors reach the caller as ordinary Information with
                    // Error set.
                    if (msgClientInfo.Error == InformationError.BadChangeInfo)
                    {
                        _interface.OnChangeInformationDone(tid, false);
                        return;
                    }
                    _interface.OnInformation(tid, msgClientInfo, source);
                    break;

                case WriteSuccessStruct.MessageEnum:
                    _interface.OnChangeInformationDone(tid, true);
                    break;

                default:
                    PropertyTransfer.TransferInformation(msgClientInfo, msgInformation);
                    _interface.OnInformation(tid, msgClientInfo, source);
                    break;
            }
        }

        void IInternalCommsInterface.OnMultipleInformation(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            Fenrevel.RennoVex.Network.FenrevelProtocol.MultipleInformationResponseStruct message = msg.MultipleInformation;
            MultipleInformation multiple = 
                new MultipleInformation { Code = message.Error };

            // Items and objects are paired by index; if their counts differ, Data stays null and
            // only Code is reported.
            if (message.Items.InformationInfoLength() == message.Objects.ObjectListInfoLength())
            {
                multiple.Data = new List<MultipleInformationItem>();

                for (var i = 0; i < message.Items.InformationInfoLength(); ++i)
                {
                    var item = new MultipleInformationItem { ObjectItem = new ObjectListEntry(), InformationItem = new Information() };

                    PropertyTransfer.TransferInformation(item.InformationItem, message.Items.InformationInfo(i));

                    ObjectListEntryStruct objectItem = message.Objects.ObjectListInfo(i);

                    item.ObjectItem.Type = (ObjectTypeId)objectItem.Type;
                    item.ObjectItem.URI = objectItem.UriPrefix;
                    item.ObjectItem.Name = objectItem.Name;

                    multiple.Data.Add(item);
                }
            }
            var response = routingInfo.Source;
            _interface.OnMultipleInformation(tid, multiple, response);
        }

        void IInternalCommsInterface.OnObjectListResponse(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            ObjectListStruct message = msg.ObjectList;
            // Only the error and response message types are reported, both under msg.Tid; any
            // other type produces no callback.
            switch (message.MessageType)
            {
                case ObjectListErrorStruct.MessageEnum:
                    {
                        var item = new ObjectListData
                        {
                            Error = true,
                            Code = message.Error.Error
                        };
                        _interface.OnObjectListData(msg.Tid, item);
                    }
                    break;

                case ObjectListResponseStruct.MessageEnum:
                    {
                        var objects = new ObjectListData
                        {
                            Error = false,
                            ObjectList = new ObjectListEntry[message.Response.ObjectListInfoLength()]
                        };

                        for (var i = 0; i < objects.ObjectList.Length; ++i)
                        {
                            objects.ObjectList[i] = new ObjectListEntry
                            {
                                Type = (ObjectTypeId)message.Response.ObjectListInfo(i).Type,
                                URI = message.Response.ObjectListInfo(i).UriPrefix,
                                Name = message.Response.ObjectListInfo(i).Name
                            };
                        }
                        _interface.OnObjectListData(msg.Tid, objects);
                    }
                    break;
            }
        }

        void IInternalCommsInterface.OnDatabaseImportCommand(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            _interface.OnDatabaseImportCommand(msg.DatabaseImportCommand.Source);
        }

        void IInternalCommsInterface.OnClientInformationRequest(out string Name,
            out string DatabaseRevision,
            out string DatabaseServerClientUri,
            out string DatabaseServerClientIP,
            out uint[] LicenseObjectCount)
        {
            // Strings start empty so the interface only sets what it knows, and any field it
            // leaves alone goes out as an empty string.
            var client = new ClientInformation()
            {
                Name = string.Empty,
                DatabaseRevision = string.Empty,
                DatabaseServerClientUri = string.Empty,
                DatabaseServerClientIP = string.Empty
            };
            _interface.OnClientInformationRequest(client);

            Name = client.Name;
            DatabaseRevision = client.DatabaseRevision;
            DatabaseServerClientUri = client.DatabaseServerClientUri;
            DatabaseServerClientIP = client.DatabaseServerClientIP;
            // Counts for keys the interface did not add stay 0, and every key must lie from 0 to
            // MaxFeature - 1 or the array index throws.
            LicenseObjectCount = new uint[ClientInformation.MaxFeature];

            foreach (KeyValuePair<int, int> kvp in client.LicenseObjectCount)
            {
                LicenseObjectCount[kvp.Key] = (uint)kvp.Value;
            }
        }

        bool IInternalCommsInterface.OnSpecialBlobRequest(string path, out byte[] data)
        {
            return _interface.OnSpecialBlobRequest(path, out data);
        }

        void IInternalCommsInterface.OnAsyncRemoteData(uint tid, ProtocolMessage msg, FenrevelProtocol.RoutingInfo routingInfo)
        {
            AsyncRemoteDataStruct remote = msg.AsyncRemoteData;
            var remoteData = new RemoteLcdData
            {
                PanelSerialNumber = remote.PanelSerialNumber,
                Lcd = remote.Lcd.Replace("\r\n", string.Empty),
                Sil = (RemoteLedState)remote.Sil,
                Sup = (RemoteLedState)remote.Sup,
                Alm = (RemoteLedState)remote.Alm,
                Pwr = (RemoteLedState)remote.Pwr,
                Rel = (RemoteLedState)remote.Rel,
                Trb = (RemoteLedState)remote.Trb,
                Pre = (RemoteLedState)remote.Pre,
                Eth = (RemoteLedState)remote.Eth,
                Pzt = (RemoteLedState)remote.Pzt
            };

            _interface.OnAsyncRemoteData(tid, remoteData);
        }
    }
}
