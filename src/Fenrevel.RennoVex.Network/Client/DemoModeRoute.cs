/*
 * Simulates a panel-side network route for demo mode: a fixed table of panel, module, point and
 * zone entries is copied at construction into a dictionary keyed by URI, and incoming protocol
 * messages are answered from that dictionary instead of from hardware. MessageHandler decodes each
 * buffer and hands object-list, information-request and command messages to private handlers.
 * Those handlers build replies with TransmitBuffer, close them and send them at UI priority.
 * Commands become synthetic signals for the panel address or the addressed point, followed by a
 * command response. DemoSendSignal and DemoClear let other code inject or clear signals directly.
 */
using System;
using System.Collections.Generic;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network.Client
{
    // A route for use in demo mode
    public sealed class DemoModeRoute : Route, IDisposable
    {
        /// <summary>
        /// Root segment of every URI in the default table; dictionary keys carry it with a leading
        /// separator, e.g. "/IPA40000000201". Simple commands act only while that key is present.
        /// </summary>
        public const String PANEL_ADDRESS = "IPA40000000201";
        /// <summary>
        /// Used both to build dictionary keys and to split destination strings, so every lookup
        /// prepends it to a bare address.
        /// </summary>
        private const String FullSeparator = "/";

        /// <summary>
        /// Seeds _managedObjectSet from the static table, one entry per configuration item. Because
        /// the indexer is used, a repeated Uri in the table would replace the earlier entry rather
        /// than throw.
        /// </summary>
        public DemoModeRoute(Router router, String uri, IApplicationExit exiter)
            : base(ObjectTypeIdConst.ch_NetworkRouteRennoVexwork, "Demo Server", router, exiter, uri)
        {
            foreach (ObjectConfigurationType t in _defaultConfiguration)
                _managedObjectSet[t.Uri] = new ManagedObjectType(t.Uri, t.ObjectType, t.ObjectName);
        }

        public override Boolean NoBroadcastExternal
        {
            get { return true; }
        }

        /// <summary>
        /// Decodes the raw buffer as a ProtocolMessage with RoutingInfo. A failed decode is
        /// reported to the router as RT_INVALID_PROTOCOL and nothing else happens; a decoded
        /// message is dispatched by its type.
        /// </summary>
        protected override void MessageHandler(ProtocolBuffer message)
        {
            ReceiveBuffer<ProtocolMessage, RoutingInfo> protocolMessage = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(message);

            if (protocolMessage.Success())
            {
                ProtocolMessage m1 = protocolMessage.Message;
                switch (m1.MessageType)
                {
                    // Signal and information traffic arriving at this route is accepted and
                    // dropped without a reply, so it does not raise a routing error.
                    case MessageTypes.Information:
                    case MessageTypes.Signal:
                    case MessageTypes.SignalClear:
                    case MessageTypes.SignalSetNormal:
                    case MessageTypes.SignalResponse:
                        break;

                    case MessageTypes.ObjectList:
                        ObjectList(m1, message);
                        break;
                    case MessageTypes.RequestInformation:
                        RequestInformation(m1, message);
                        break;
                    case MessageTypes.Command:
                        SendCommand(m1, message);
                        break;
                    // Any other message type is reported back through the router as unprocessed.
                    default:
                        RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                        break;
                }
            }
            else
                RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_INVALID_PROTOCOL);
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the demo route has no connection of its own to open.
        /// </summary>
        public override Boolean Open()
        {
            return base.Open();
        }

        public override Boolean Close()
        {
            return base.Close();
        }

        /// <summary>
        /// Injects a signal for a demo object, filling in a missing object type or name from the
        /// managed entry. For example, DemoSendSignal("IPA40000000201/#PAD-SLCE/1",
        /// ch_NoObjectType, "", ...) looks up "/IPA40000000201/#PAD-SLCE/1" and sends with
        /// ch_PhotoelecStateType and "Main Gym". For an unknown address the caller's values are
        /// passed through unchanged.
        /// </summary>
        public void DemoSendSignal(String address, ObjectTypeId objectType, String objectName, SignalTypeId signalType,
                                   String signalName, Boolean offNormal)
        {
            // The address is taken without a leading separator, so one is added to form the
            // dictionary key.
            Boolean managed = _managedObjectSet.ContainsKey(FullSeparator + address);

            ObjectTypeId o = objectType;
            String n = objectName;

            // Reads of the stored type and name are made under a lock on the dictionary itself.
            lock (_managedObjectSet)
            {
                // Only the no-object-type placeholder is replaced; an explicit type from the
                // caller wins over the stored one.
                if (managed && objectType == ObjectTypeIdConst.ch_NoObjectType)
                    o = _managedObjectSet[FullSeparator + address].ObjectType;

                if (managed && String.IsNullOrEmpty(objectName))
                    n = _managedObjectSet[FullSeparator + address].ObjectName;
            }

            // The signal is stamped with the current local time.
            SendSignal(address, o, n, signalType, String.Empty, signalName, offNormal, DateTime.Now, null, false);
        }

        /// <summary>
        /// Passes an empty address, true and ch_NoSignalType to SendSignalClear.
        /// </summary>
        public void DemoClear()
        {
            SendSignalClear(String.Empty, true, SignalTypeIdConst.ch_NoSignalType, "");
        }

        public override Boolean Deleteable
        {
            get { return false; }
        }

        #region Member variable

        /// <summary>
        /// Keyed by full URI with a leading separator, e.g. "/IPA40000000201/#Zone/301"; each value
        /// repeats that URI together with the object type and display name. All three message
        /// handlers read from it.
        /// </summary>
        private readonly Dictionary<String, ManagedObjectType> _managedObjectSet = new Dictionary<String, ManagedObjectType>();

        #endregion

        /// <summary>
        /// Handles a command by emitting the matching synthetic signal, then answering with a
        /// command response. The response starts as RT_OK and becomes RT_UNKNOWN_COMMAND only for
        /// command kinds not recognised below. The two early returns after decoding the routing
        /// info send no response at all.
        /// </summary>
        private void SendCommand(ProtocolMessage m1, ProtocolBuffer message)
        {
            CommandResponseStruct.ResponseTypeEnum response = CommandResponseStruct.ResponseTypeEnum.RT_OK;

            // Routing info is rebuilt from the raw buffer to get the destination string the
            // command was addressed to.
            RoutableBuffer  rb = new RoutableBuffer(message, ProtocolMessage.ProtocolVersion);
            ProtocolBuffer pb = new ProtocolBuffer();
            RoutingInfo ri = new RoutingInfo(rb.RoutingInfo);
            // From clears the flag when the routing info cannot be read; in that case the command
            // is dropped silently.
            bool t1 = true; ri.From(ref t1); if (!t1) return;
            
            // The search starts at index 1 to skip the leading separator, so it finds the start of
            // the object path. For a destination "/x/IPA40000000201/#PAD-SLCE/3", destParent
            // becomes "/IPA40000000201/#PAD-SLCE/3".
            int i = ri.Dest.IndexOf(FullSeparator, 1);
            if ( i == -1) return;
            String destParent = ri.Dest.Substring(i);

            switch (m1.Command.MessageType)
            {
                // Silence, reset and drill always target the panel entry. If the panel key is
                // absent, no signal is sent and the response stays RT_OK.
                case SimpleCommandStruct.MessageEnum:
                    if (_managedObjectSet.ContainsKey(FullSeparator + PANEL_ADDRESS))
                    {
                        ManagedObjectType panelInformation = _managedObjectSet[FullSeparator + PANEL_ADDRESS];

                        switch (m1.Command.SimpleCommand.Command)
                        {
                            case SimpleCommandStruct.SimpleCommandEnum.SC_SILENCE:
                                // Silence is reported as an off-normal silence signal named
                                // "Silenced".
                                SendSignal(PANEL_ADDRESS, panelInformation.ObjectType, panelInformation.ObjectName,
                                           SignalTypeIdConst.ch_SilenceSignalType, String.Empty, "Silenced", true,
                                           DateTime.Now, null, false);
                                break;
                            case SimpleCommandStruct.SimpleCommandEnum.SC_RESET:
                                // Reset sends a normal reset signal first and then sets the panel
                                // address back to normal, in that order.
                                SendSignal(PANEL_ADDRESS, panelInformation.ObjectType, panelInformation.ObjectName,
                                           SignalTypeIdConst.ch_ResetSignalType, String.Empty, String.Empty, false,
                                           DateTime.Now, null, false);
                                SendSignalSetNormal(PANEL_ADDRESS, true);
                                break;
                            case SimpleCommandStruct.SimpleCommandEnum.SC_DRILL:
                                // Drill is reported as an off-normal alarm signal named "Drill".
                                SendSignal(PANEL_ADDRESS, panelInformation.ObjectType, panelInformation.ObjectName,
                                           SignalTypeIdConst.ch_AlarmSignalType, String.Empty, "Drill", true,
                                           DateTime.Now, null, false);
                                break;
                            default:
                                response = CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND;
                                break;
                        }
                    }
                    break;
                // Point commands target whatever object the destination names, not only entries in
                // the managed set. The address is destParent without its leading separator, e.g.
                // "/IPA40000000201/#Zone/301" becomes "IPA40000000201/#Zone/301". The object type
                // is left as the no-object placeholder and the name is left empty; the off-normal
                // state comes from the command's OffNormal being non-zero.
                case PointCommandStruct.MessageEnum:

                    switch (m1.Command.PointCommand.Command)
                    {
                        // Activation produces a zone signal.
                        case PointCommandStruct.PointCommandEnum.PC_ACTIVATE:
                            SendSignal(destParent.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(1), ObjectTypeIdConst.ch_NoObjectType, String.Empty, SignalTypeIdConst.ch_ZoneSignalType, 
                                String.Empty, 
                                String.Empty, 
                                m1.Command.PointCommand.OffNormal != 0,
                                DateTime.Now, null, false);
                            break;
                        // Disable produces a point signal.
                        case PointCommandStruct.PointCommandEnum.PC_DISABLE:
                            SendSignal(destParent.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(1), ObjectTypeIdConst.ch_NoObjectType, String.Empty, SignalTypeIdConst.ch_PointSignalType, String.Empty, 
                                String.Empty, 
                                m1.Command.PointCommand.OffNormal != 0,
                                DateTime.Now, null, false);
                            break;
                        default:
                            response = CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND;
                            break;
                    }
                    break;
                // Accepted with no signal, so the response is RT_OK.
                case ZoneDisableCommandStruct.MessageEnum:
                    break;
                // An acknowledge is answered with a signal built here rather than through
                // SendSignal, so that PanelAck can be set. The signal reuses the acknowledged
                // signal type, is marked off-normal and carries no object type or name.
                case AckCommandStruct.MessageEnum:
                {
                    TransmitBuffer<ProtocolMessage,RoutingInfo> signalMessage = new TransmitBuffer<ProtocolMessage,RoutingInfo>(MessageTypes.Signal, NextTid);
                    SignalStruct signal = signalMessage.Message.Signal;

                    signal.ObjectType = (UInt32)ObjectTypeIdConst.ch_NoObjectType;
                    signal.ObjectName = String.Empty;
                    signal.SignalType = m1.Command.AckCommand.SignalType;
                    signal.SignalName = String.Empty;
                    signal.SignalTime = DateTime.Now;
                    signal.OffNormal = 1;
                    signal.PanelAck = 1;

                    signalMessage.Source = Uri + destParent;
                    signalMessage.Dest = FullSeparator + "*";
                    // As in the other handlers, the message is closed before its buffer is used.
                    signalMessage.Close();

                    // Sent with RouteTo rather than SendBack, because it is a new signal and not a
                    // reply to the sender.
                    RouteTo(signalMessage.Buffer, Router.UIPriority);
                }
                    break;
                default:
                    response = CommandResponseStruct.ResponseTypeEnum.RT_UNKNOWN_COMMAND;
                    break;
            }
            // Every command that passes the routing checks reaches this point, after any signal it
            // produced.
            SendCommandResponse(message, response);
        }

        /// <summary>
        /// Answers a command by decoding the original ProtocolMessage again and building a
        /// CommandResponse from the original buffer and that message, with the given response type,
        /// which is then sent back to the sender.
        /// </summary>
        private void SendCommandResponse(ProtocolBuffer message, CommandResponseStruct.ResponseTypeEnum response)
        {
            ProtocolMessage c = new ProtocolMessage(message);

            // Moves the read position to just past the routable header, so the message body is
            // decoded from its start whatever earlier reads of the same buffer left it at.
            message.ReadPosition = RoutableBuffer.RoutableHeaderSize;
            bool t1 = true; c.From(ref t1);

            TransmitBuffer<ProtocolMessage,RoutingInfo> cr = new TransmitBuffer<ProtocolMessage,RoutingInfo>(MessageTypes.CommandResponse, message, c);

            cr.Message.CommandResponse.ResponseType = response;

            cr.Close();

            SendBack(cr.Buffer, Router.UIPriority);
        }

        /// <summary>
        /// Replies with the direct children of the requested path. A first pass counts matches, the
        /// list is created with that size, and a second pass fills it in.
        /// </summary>
        private void ObjectList(ProtocolMessage sourceMessage, ProtocolBuffer message)
        {
            TransmitBuffer<ProtocolMessage,RoutingInfo> objectListMessage = new TransmitBuffer<ProtocolMessage,RoutingInfo>(MessageTypes.ObjectList, message, sourceMessage);
            int nObjects = 0;

            // If the destination has no second separator, search stays empty. Only keys with no
            // separator after their first character then match, so the reply lists just
            // "/IPA40000000201".
            String search = String.Empty;
            int sl = objectListMessage.Dest.IndexOf(FullSeparator, 1);
            if (sl != -1)
                search = objectListMessage.Dest.Substring(sl);

            foreach (var o in _managedObjectSet)
            {
                // A match is longer than the search, starts with it, and has no further separator
                // after the character that follows it. For search "/IPA40000000201/#Zone",
                // "/IPA40000000201/#Zone/301" matches but the group key itself does not. The test
                // is on characters, not segments, so a search for ".../#PAD-SLCE/93" also returns
                // ".../#PAD-SLCE/93.1".
                if (o.Value.Uri.Length > search.Length && o.Value.Uri.Substring(0, search.Length) == search && o.Value.Uri.IndexOf(FullSeparator, search.Length + 1) == -1)
                {
                    ++nObjects;
                }
            }

            objectListMessage.Message.ObjectList.MessageType = ObjectListResponseStruct.MessageEnum;
            ObjectListResponseStruct ol = objectListMessage.Message.ObjectList.Response;
            // The list is sized from the count, so both passes must apply the same condition. The
            // dictionary is not changed between them, so they visit entries in the same order.
            ol.ObjectListInfoCreate(nObjects, objectListMessage.Buffer);
            // Reused as the write index for the second pass.
            nObjects = 0;

            foreach (var o in _managedObjectSet)
            {
                if (o.Value.Uri.Length > search.Length && o.Value.Uri.Substring(0, search.Length) == search && o.Value.Uri.IndexOf(FullSeparator, search.Length + 1) == -1)
                {
                    ol.ObjectListInfo(nObjects).Type = (uint)(int)o.Value.ObjectType;

                    // The prefix is the last path segment including its separator, e.g. "/301" for
                    // "/IPA40000000201/#Zone/301" and the whole key for the panel.
                    int i = o.Value.Uri.LastIndexOf(FullSeparator);
                    if (i == -1)
                        return;

                    String uriPrefix = o.Value.Uri.Substring(i);

                    ol.ObjectListInfo(nObjects).UriPrefix = uriPrefix;
                    ol.ObjectListInfo(nObjects).Name = o.Value.ObjectName;
                    ++nObjects;
                }
            }

            objectListMessage.Close();
            SendBack(objectListMessage.Buffer, Router.UIPriority);
        }

        /// <summary>
        /// Replies with details for one object. The path after the second separator must exactly
        /// equal a dictionary key; panel, module and point types get fixed demo values, and
        /// anything else gets an invalid-URI error. If the destination has no second separator, the
        /// method returns and sends no reply.
        /// </summary>
        private void RequestInformation(ProtocolMessage sourceMessage, ProtocolBuffer message)
        {
            TransmitBuffer<ProtocolMessage,RoutingInfo> informationMessage = new TransmitBuffer<ProtocolMessage,RoutingInfo>(MessageTypes.Information, message, sourceMessage);

            InformationStruct informationObjectMessage = informationMessage.Message.Information;
            // The reply starts as an error, and each recognised case overwrites the type.
            informationObjectMessage.MessageType = InformationErrorStruct.MessageEnum;

            int sl = informationMessage.Dest.IndexOf(FullSeparator, 1);
            if (sl == -1)
                return;

            String path = informationMessage.Dest.Substring(sl);

            if (_managedObjectSet.ContainsKey(path))
            {
                ManagedObjectType managedObject = _managedObjectSet[path];

                switch (managedObject.ObjectType)
                {
                    // The panel reports fixed loopback connection details and is marked as not
                    // networked.
                    case ObjectTypeIdConst.ch_PanelClassicType:
                        informationObjectMessage.MessageType = InformationPanelStruct.MessageEnum;
                        informationObjectMessage.Name = managedObject.ObjectName;
                        informationObjectMessage.Type = (UInt32)managedObject.ObjectType;
                        informationObjectMessage.Panel.IPAddress = "127.0.0.1";
                        informationObjectMessage.Panel.Port = 32000;
                        informationObjectMessage.Panel.UserCode = "0000";
                        informationObjectMessage.Panel.IsNetworked = 0;
                        break;
                    // Every module reports address 1 with no flags.
                    case ObjectTypeIdConst.ch_PowerSupplyType:
                    case ObjectTypeIdConst.ch_PAD_SLCEType:
                        informationObjectMessage.MessageType = InformationModuleStruct.MessageEnum;
                        informationObjectMessage.Name = managedObject.ObjectName;
                        informationObjectMessage.Type = (UInt32)managedObject.ObjectType;
                        InformationModuleStruct informationModule = informationObjectMessage.Module;

                        informationModule.Address = 1;
                        informationModule.Flags = 0;
                        break;
                    // All listed point types share the same address, empty zone list, run time and
                    // protocol. Their type text comes from the ObjectTypes table.
                    case ObjectTypeIdConst.ch_CoStateType:
                    case ObjectTypeIdConst.ch_DiffThermStateType:
                    case ObjectTypeIdConst.ch_PhotoelecStateType:
                    case ObjectTypeIdConst.ch_ManualPullType:
                    case ObjectTypeIdConst.ch_PhotoelecType:
                    case ObjectTypeIdConst.ch_StrobeType:
                    case ObjectTypeIdConst.ch_SounderType:
                    case ObjectTypeIdConst.ch_NACType:
                        informationObjectMessage.MessageType = InformationPointStruct.MessageEnum;
                        informationObjectMessage.Name = managedObject.ObjectName;
                        informationObjectMessage.Type = (UInt32)managedObject.ObjectType;
                        InformationPointStruct informationPoint = informationObjectMessage.Point;

                        informationPoint.Address = 1;
                        informationPoint.SubAddress = 0;
                        informationPoint.Flags = 0;
                        informationPoint.ZonesCreate(0);

                        informationPoint.RunTime = "0 Years and 157 Days";
                        informationPoint.Protocol = "PAD";
                        informationPoint.TypeString = ObjectTypes.Get(managedObject.ObjectType).Name;

                        // Sensor readings are added only for the photoelectric, heat and CO state
                        // types; the other point types carry just the common fields.
                        switch (managedObject.ObjectType)
                        {
                            case ObjectTypeIdConst.ch_PhotoelecStateType:
                                informationPoint.Photo.Current = "0.0%";
                                informationPoint.Photo.Peak = "0.0%";
                                informationPoint.Photo.DaySensitivity = "3.5%";
                                informationPoint.Photo.NightSensitivity = "3.5%";
                                informationPoint.Photo.Drift = "0.0%";
                                informationPoint.Photo.DriftLimit = "1.7%";
                                informationPoint.Photo.DriftAlert = "OK";
                                informationPoint.Photo.NFPACompliant = "Yes";
                                break;
                            case ObjectTypeIdConst.ch_DiffThermStateType:
                                informationPoint.Heat.Current = "78F";
                                informationPoint.Heat.Peak = "84F";
                                informationPoint.Heat.AlarmSetPoint = "135F";
                                informationPoint.Heat.LowSetPoint = "40F";
                                informationPoint.Heat.LowPeak = "73F";
                                informationPoint.Heat.RORPeak = String.Empty;
                                break;
                            case ObjectTypeIdConst.ch_CoStateType:
                                informationPoint.CO.Current = "0 ppm";
                                informationPoint.CO.Peak = "10 ppm";
                                informationPoint.CO.SeventyPPMTimer = "0 Min";
                                informationPoint.CO.SeventyPPMPeak = "1 Min";
                                informationPoint.CO.OneFiftyPPMTimer = "0 Min";
                                informationPoint.CO.OneFiftyPPMPeak = "0 Min";
                                informationPoint.CO.FourHundredPPMTimer = "0 Min";
                                informationPoint.CO.FourHundredPPMPeak = "0 Min";
                                informationPoint.CO.LifeRemaining = "7 Years and 223 Days";
                                break;
                        }
                        break;
                    // Types present in the table but not handled above, such as zones, relays and
                    // hoistway objects, also get IER_INVALIDURI. For example,
                    // "/IPA40000000201/#Zone/301" is a ch_ZoneType.
                    default:
                        informationObjectMessage.MessageType = InformationErrorStruct.MessageEnum;
                        informationObjectMessage.Error.Error = InformationErrorStruct.InformationErrorResponseEnum.IER_INVALIDURI;
                        break;
                }
            }
            else
            {
                informationObjectMessage.MessageType = InformationErrorStruct.MessageEnum;
                informationObjectMessage.Error.Error = InformationErrorStruct.InformationErrorResponseEnum.IER_INVALIDURI;
            }
            informationMessage.Close();
            SendBack(informationMessage.Buffer, Router.UIPriority);
        }

        #region Static Member variable

        /// <summary>
        /// The fixed demo object tree: the panel, then the "#PWR-10", "#PAD-SLCE" and "#Zone"
        /// groups with their children. Dotted addresses such as "93.1" have no extra separator, so
        /// for object listing they sit at the same level as "93". Changing this table changes what
        /// object-list and information replies return, and panel commands need the bare panel key
        /// to stay present.
        /// </summary>
        private static readonly ObjectConfigurationType[] _defaultConfiguration =
                        {
                            new ObjectConfigurationType
                            {
                                // Appending an empty string keeps the panel's own key as exactly
                                // "/IPA40000000201".
                                Uri = FullSeparator + PANEL_ADDRESS + String.Empty,
                                ObjectType = ObjectTypeIdConst.ch_PanelClassicType,
                                ObjectName = "Demo School IPA-4000"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10",
                                ObjectType = ObjectTypeIdConst.ch_PowerSupplyType,
                                ObjectName = "Built - in Pwr Sup"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Upstairs NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/2",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Downstairs NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/3",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Inside NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/4",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Outside NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/5",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Office NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/6",
                                ObjectType = ObjectTypeIdConst.ch_StrobeType,
                                ObjectName = "Kitchen NAC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/7",
                                ObjectType = ObjectTypeIdConst.ch_RelayType,
                                ObjectName = "Normal Power Fault"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/8",
                                ObjectType = ObjectTypeIdConst.ch_RelayType,
                                ObjectName = "Emergency Power Faul"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/9",
                                ObjectType = ObjectTypeIdConst.ch_RelayType,
                                ObjectName = "Ventilation Power Fa"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PWR-10" + "/10",
                                ObjectType = ObjectTypeIdConst.ch_RelayType,
                                ObjectName = "Hoistway Lights Powe"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE",
                                ObjectType = ObjectTypeIdConst.ch_PAD_SLCEType,
                                ObjectName = "Built-in SLC"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "1",
                                ObjectType = ObjectTypeIdConst.ch_PhotoelecStateType,
                                ObjectName = "Main Gym"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "2",
                                ObjectType = ObjectTypeIdConst.ch_DiffThermStateType,
                                ObjectName = "East Hallway"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "3",
                                ObjectType = ObjectTypeIdConst.ch_CoStateType,
                                ObjectName = "2 year old class"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "4",
                                ObjectType = ObjectTypeIdConst.ch_PhotoelecType,
                                ObjectName = "3 year old class"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "5",
                                ObjectType = ObjectTypeIdConst.ch_PhotoelecType,
                                ObjectName = "3 & 4 year old class"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "93",
                                ObjectType = ObjectTypeIdConst.ch_NACType,
                                ObjectName = "Storage"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "93.1",
                                ObjectType = ObjectTypeIdConst.ch_SounderType, ObjectName = "Storage Strobe"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "93.2",
                                ObjectType = ObjectTypeIdConst.ch_SounderType, ObjectName = "Storage Sounder"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "93.3",
                                ObjectType = ObjectTypeIdConst.ch_PhotoelecType, ObjectName = "Storage Back Door"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "93.4",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullType, ObjectName = "Storage Office Door"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone",
                                ObjectType = ObjectTypeIdConst.ch_ZoneGroupType,
                                ObjectName = "Zones"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "301",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "First Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "302",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "Second Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "303",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "Third Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "304",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "Fourth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "305",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "Fifth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#Zone" + FullSeparator + "351",
                                ObjectType = ObjectTypeIdConst.ch_ZoneType, ObjectName = "FSAE Hoistway"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "11",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullStateType, ObjectName = "First Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "11.1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeOutputType, ObjectName = "First Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "11.2",
                                ObjectType = ObjectTypeIdConst.ch_LightShowType, ObjectName = "First Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "12",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullStateType, ObjectName = "Second Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "12.1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeOutputType, ObjectName = "Second Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "12.2",
                                ObjectType = ObjectTypeIdConst.ch_LightShowType, ObjectName = "Second Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "13",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullStateType, ObjectName = "Third Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "13.1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeOutputType, ObjectName = "Third Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "13.2",
                                ObjectType = ObjectTypeIdConst.ch_LightShowType, ObjectName = "Third Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "14",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullStateType, ObjectName = "Fourth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "14.1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeOutputType, ObjectName = "Fourth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "14.2",
                                ObjectType = ObjectTypeIdConst.ch_LightShowType, ObjectName = "Fourth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "15",
                                ObjectType = ObjectTypeIdConst.ch_ManualPullStateType, ObjectName = "Fifth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "15.1",
                                ObjectType = ObjectTypeIdConst.ch_StrobeOutputType, ObjectName = "Fifth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "15.2",
                                ObjectType = ObjectTypeIdConst.ch_LightShowType, ObjectName = "Fifth Floor"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "127",
                                ObjectType = ObjectTypeIdConst.ch_HoistwayLightsType, ObjectName = "HW Lights"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "127.1",
                                ObjectType = ObjectTypeIdConst.ch_HoistwayOnRelayType, ObjectName = "HW On Relay"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "127.2",
                                ObjectType = ObjectTypeIdConst.ch_HoistwayOffRelayType, ObjectName = "HW Off Relay"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "127.3",
                                ObjectType = ObjectTypeIdConst.ch_HoistwayManualOnType, ObjectName = "HW Man On"
                            },
                            new ObjectConfigurationType
                            {
                                Uri = FullSeparator + PANEL_ADDRESS + "/#PAD-SLCE" + FullSeparator + "127.4",
                                ObjectType = ObjectTypeIdConst.ch_HoistwayManualOffType, ObjectName = "HW Man Off"
                            },
                        };

        #endregion
    }

    /// <summary>
    /// Holds one managed object's URI, type and name. The values are set only by the constructor,
    /// so entries cannot change after the dictionary is seeded.
    /// </summary>
    internal sealed class ManagedObjectType
    {
        public ManagedObjectType(String uri, ObjectTypeId objectType, String objectName)
        {
            Uri = uri;
            ObjectType = objectType;
            ObjectName = objectName;
        }

        public String Uri { get; }
        public ObjectTypeId ObjectType { get; }
        public String ObjectName { get; }
    }
}
