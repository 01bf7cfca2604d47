/*
 * Turns discovery lookups into protocol responses for incoming requests. Each request handler
 * wraps the incoming buffer in a TransmitBuffer, asks the DiscoveryService built in the
 * constructor about a URI, then fills either the success fields or an error code before closing
 * the buffer back into the request. ReadMultipleInformation calls the three-argument Format once
 * per child, so every child's properties are written into one shared buffer. Separate helpers
 * derive object type ids from point codes and zone styles in the panel configuration.
 */
using Fenrevel.Panels.Common.Discovery;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.Network;
using Protocols = Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Globalization;
using Fenrevel.Panels.Configuration.PanelFlash;

namespace Fenrevel.FenrevelServer
{
    internal sealed class PanelDataFormatter
    {
        public const int PsuedoPointPLinkType = 32;
        /// <summary>
        /// Discovery is given a callback instead of ready-made connection details; it returns an
        /// empty PanelConnectionInformation unless route is a PanelRoute, which includes the case
        /// where route is null.
        /// </summary>
        public PanelDataFormatter(PanelConfiguration configData, DSDB dsData = null, Route route = null)
        {
            ConfigData = configData;
            DetectorStatus = dsData;
            // The lambda captures route, so the endpoint, password and version are read only when
            // DiscoveryService invokes it.
            Discovery = new DiscoveryService(configData, dsData, () =>
              {
                  PanelConnectionInformation result = new PanelConnectionInformation();

                  if (route is PanelRoute pr)
                  {
                      result.IPAddress = pr.PanelEndPoint.Address.ToString();
                      // The invariant culture keeps the port text independent of the server's
                      // locale.
                      result.Port = pr.PanelEndPoint.Port.ToString(CultureInfo.InvariantCulture);
                      result.UserCode = pr.PanelPassword;
                      result.Version = pr.Version;
                  }

                  return result;
              });
        }

        public PanelConfiguration ConfigData { get; }
        public DSDB DetectorStatus { get; }
        public DiscoveryService Discovery { get; }

        public void Format(Protocols.ProtocolMessage requestmsg, ProtocolBuffer request)
        {
            // The response is addressed by tb.Dest, so discovery is asked about the destination
            // carried in the request.
            TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo> tb = new TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo>(0xa, request, requestmsg);
            var information = tb.Message.Information;
            Format(tb, information, tb.Dest);

            // Close writes the finished message back through the ref parameter, so it must run
            // after every field is set.
            tb.Close(ref request);
            
        }

        /// <summary>
        /// Passing a null buffer makes Format set only the header, type and name; property items
        /// are skipped because there is no buffer to allocate them in.
        /// </summary>
        public void Format(Protocols.InformationStruct info, string uri)
        {
            Format(null, info, uri);
        }

        /// <summary>
        /// On Success, the type, name and one property item per discovered entry are copied.
        /// InvalidAddress becomes IER_INVALIDURI. Any other status is reported as IER_NODB.
        /// </summary>
        public void Format(TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo> tb, Protocols.InformationStruct info, string uri)
        {
            var result = Discovery.GetInformation(uri);

            switch (result.Result)
            {
                case DiscoveryResultStatus.Success:
                    info.MessageType = (ushort)Protocols.InformationPropertyDataStruct.MessageEnum;
                    info.Type = (uint)result.Type;
                    info.Name = result.Name;

                    if (tb != null)
                    {
                        // The item array must be created at full size before Items(i) is indexed;
                        // entries are filled in the order result.Information enumerates.
                        info.PropertyData.ItemsCreate(result.Information.Count, tb.Buffer);
                        int i = 0;
                        foreach (var item in result.Information)
                        {
                            info.PropertyData.Items(i).Address = item.Address;
                            info.PropertyData.Items(i).Name = item.Name;
                            info.PropertyData.Items(i).Value = item.Value;
                            i++;
                        }
                    }
                    break;
                case DiscoveryResultStatus.InvalidAddress:
                    info.MessageType = (ushort)Protocols.InformationErrorStruct.MessageEnum;
                    info.Error.Error = Protocols.InformationErrorStruct.InformationErrorResponseEnum.IER_INVALIDURI;
                    break;
                default:
                    info.MessageType = (ushort)Protocols.InformationErrorStruct.MessageEnum;
                    info.Error.Error = Protocols.InformationErrorStruct.InformationErrorResponseEnum.IER_NODB;
                    break;
            }
        }

        public void ObjectList(Protocols.ProtocolMessage requestmsg, string deststr, ProtocolBuffer request)
        {
            TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo> tb = new TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo>(0x4, request, requestmsg);
            var info = tb.Message;
            // Only direct children of deststr are listed here; ReadMultipleInformation uses the
            // recursive lookup instead.
            var result = Discovery.GetChildren(deststr);

            switch (result.Result)
            {
                case DiscoveryResultStatus.Success:
                    info.ObjectList.MessageType = (ushort)Protocols.ObjectListResponseStruct.MessageEnum;
                    var response = info.ObjectList.Response;
                    // The array is allocated in tb.Buffer and sized to the child count before any
                    // index is written.
                    response.ObjectListInfoCreate(result.Children.Count, tb.Buffer);

                    int i = 0;
                    foreach (var child in result.Children)
                    {
                        response.ObjectListInfo(i).Type = (uint)child.Type;
                        // The address is given a leading slash, so a child address "a/b" is sent
                        // as "/a/b"; ReadMultipleInformation instead sends child.Uri unchanged.
                        response.ObjectListInfo(i).UriPrefix = "/" + child.Address;
                        response.ObjectListInfo(i).Name = child.Name;
                        i++;
                    }
                    break;
                case DiscoveryResultStatus.InvalidAddress:
                    info.ObjectList.MessageType = (ushort)Protocols.ObjectListErrorStruct.MessageEnum;
                    info.ObjectList.Error.Error = Protocols.ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_INVALIDURI;
                    break;
                case DiscoveryResultStatus.NoConfigurationDatabase:
                    info.ObjectList.MessageType = (ushort)Protocols.ObjectListErrorStruct.MessageEnum;
                    info.ObjectList.Error.Error = Protocols.ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_NODB;
                    break;
            }

            tb.Close(ref request);
        }

        /// <summary>
        /// Only the five detector functions fold the device type into the id, as (type &lt;&lt; 8)
        /// + function; for type 3 and function 5 that gives 773. Every other function is encoded
        /// from the function code alone, so two points with different types share an id.
        /// </summary>
        public static ObjectTypeId GetPointObjectTypeFromCodes(PadDevicePointType type, PadDevicePointFunction function)
        {
            ObjectTypeId result;
            switch (function)
            {
                case PadDevicePointFunction.DetectorFireMonitoring:
                case PadDevicePointFunction.DetectorWaterFlow:
                case PadDevicePointFunction.DetectorCO:
                case PadDevicePointFunction.DetectorGas:
                case PadDevicePointFunction.DetectorPersonalSafety:
                    result = (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 0x02, (((uint)type) << 8) + (uint)function);
                    break;
                default:
                    result = (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 0x02, (uint)function);
                    break;
            }

            return result;
        }

        public ObjectTypeId GetPointObjectType(PLinkDeviceType moduleType, int moduleIndex, int pointIndex, int subPointIndex)
        {
            // Zero is returned when there is no configuration or no point at that module, point
            // and sub-point position.
            ObjectTypeId typeId = (ObjectTypeId)0;
            if (ConfigData != null)
            {
                var pad = ConfigData.GetPoint(moduleType, moduleIndex, pointIndex, subPointIndex);

                if (pad != null)
                {
                    typeId = GetPointObjectTypeFromCodes(pad.PointType, pad.Function);
                }
            }
            return typeId;
        }
        
        public ObjectTypeId GetZoneObjectTypeId(int zoneNumber)
        {
            ObjectTypeId typeId = (ObjectTypeId)(0);
            if (ConfigData != null)
            {
                var zd = ConfigData.GetZone(zoneNumber);

                if (zd != null)
                {
                    // The zone style is the only zone field encoded, so zones that share a style
                    // get the same id.
                    typeId = (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 0x3, (uint)zd.ZoneStyle);                    
                }
            }
            return typeId;
        }

        public void ReadMultipleInformation(Protocols.ProtocolMessage requestmsg, ProtocolBuffer request)
        {
            TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo> tb = new TransmitBuffer<Protocols.ProtocolMessage, Protocols.RoutingInfo>(0x21, request, requestmsg);
            var info = tb.Message;
            // The recursive lookup gathers descendants at every depth below tb.Dest, not just
            // direct children.
            var result = Discovery.GetChildrenRecursive(tb.Dest);

            switch (result.Result)
            {
                case DiscoveryResultStatus.Success:
                    var st = info.MultipleInformation.Objects;
                    // Two arrays of equal length are created, so index i pairs each object entry
                    // with its information entry.
                    st.ObjectListInfoCreate(result.Children.Count, tb.Buffer);
                    var infostruct = info.MultipleInformation.Items;
                    infostruct.InformationInfoCreate(result.Children.Count, tb.Buffer);

                    int i = 0;
                    foreach (var child in result.Children)
                    {
                        st.ObjectListInfo(i).UriPrefix = child.Uri;
                        st.ObjectListInfo(i).Type = (uint)child.Type;
                        st.ObjectListInfo(i).Name = child.Name;
                    
                        // Format receives the shared tb so its property items are allocated in the
                        // same buffer. A failed lookup for one child writes an error into that
                        // child's entry only.
                        Format(tb, infostruct.InformationInfo(i), child.Uri);
                        i++;
                    }
                    break;
                case DiscoveryResultStatus.InvalidAddress:
                    // Only the error field is set here; no message type is assigned on either
                    // error path.
                    info.MultipleInformation.Error = Protocols.MultipleInformationResponseStruct.ObjectListErrorResponseEnum.DER_INVALIDURI;
                    break;
                default:
                    info.MultipleInformation.Error = Protocols.MultipleInformationResponseStruct.ObjectListErrorResponseEnum.DER_NODB;
                    break;
            }

            tb.Close(ref request);
        }
    }
}
