/*
 * Runs the client end of the panel network and keeps the alarm signals it sees. Client builds a
 * Router holding a file-system route, a local route and, in demo mode, a demo route. Outgoing
 * commands go through the local route. Incoming protocol messages arrive through the On* and
 * CallOn* methods and are either passed to the host interface or applied to one of two signal
 * sets. Signals from remote sources go into the master set, and every update or delete it reports
 * goes to the host. Signals created locally go into a second set, and its updates are serialized
 * and routed out through the local route. The remaining classes are plain data holders for
 * signals, addressing and information replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// Acts as the ISignalUpdater for both of its signal sets and tells them apart by reference in
    /// the callbacks, so the two sets must stay separate instances.
    /// </summary>
    public sealed class Client : ISignalUpdater, IDisposable
    {
        /// <summary>
        /// Host-side sink that receives every response, information reply and master-set signal
        /// change.
        /// </summary>
        private readonly IInternalCommsInterface _interface;
        private readonly DeviceConfiguration _config;
        private readonly DemoModeRoute _demoRoute;
        private readonly FileSystemRoute _fileSystemRoute;
        private readonly LocalClientRoute _localRoute;
        private readonly MasterSignalSet _masterSignalSet;
        private readonly IApplicationExit _exiter;
        private readonly string _settingsPath;
        private readonly string _keyPath;
        /// <summary>
        /// Transaction id stamped on locally originated signal messages, raised by one per message;
        /// as an unchecked uint it wraps to zero after its maximum.
        /// </summary>
        private uint _outgoingTid;
        /// <summary>
        /// Set once in the constructor; _demoRoute is non-null exactly when this is true, which is
        /// what the demo methods rely on before touching it.
        /// </summary>
        private readonly bool _demoMode;
        private readonly Router _router;
        /// <summary>
        /// Holds signals created by this client itself, kept apart from _masterSignalSet so their
        /// updates are sent out instead of being reported to the host.
        /// </summary>
        private readonly MasterSignalSet _localSignalSet;

        /// <summary>
        /// Order matters here: the router is needed to build the configuration, which is then
        /// handed back to the router before any route is added. The local route is opened before
        /// the router itself opens. specialBlobPaths goes only to the file-system route.
        /// </summary>
        public Client(IInternalCommsInterface iface, IApplicationExit exiter, bool demoMode, bool studioClient, bool ackFollowsPanel, params string[] specialBlobPaths)
        {
            // Sets a static flag, so it affects every user of PasswordWrapper in the process; it
            // is never set back to false here.
            if (studioClient)
                PasswordWrapper.StudioMode = true;

            _exiter = exiter;
            _interface = iface;
            _masterSignalSet = new MasterSignalSet(this, ackFollowsPanel);
            _localSignalSet = new MasterSignalSet(this, ackFollowsPanel);
            // The product type decides the data folder, so a studio client and a plain client keep
            // separate settings.dat and settings.pfx files.
            var productType = studioClient ? ProductTypes.Get(ProductTypeId.Studio) : ProductTypes.Get(ProductTypeId.Client);
            var dataPath = productType.DataPath;
            _settingsPath = Path.Combine(dataPath, "settings.dat");
            _keyPath = Path.Combine(dataPath, "settings.pfx");

            _demoMode = demoMode;
            _demoRoute = null;
            _router = new Router(_keyPath, exiter);
            _config = new DeviceConfiguration(_router, _exiter, _settingsPath, "clientlocal", 32002, true);
            _router.Config = _config;

            if (_demoMode)
            {
                _demoRoute = new DemoModeRoute(_router, "/#Demo", exiter);
                _router.Add(_demoRoute);
                _demoRoute.Open();
            }

            _fileSystemRoute = new FileSystemRoute(this, _router, exiter, specialBlobPaths);
            _router.Add(_fileSystemRoute);
            _fileSystemRoute.Open();
            // The local route is given an empty string and the demo flag; it carries every
            // command, ack and request below.
            _localRoute = new LocalClientRoute(this, _config, _router, exiter, string.Empty, demoMode);
            _router.Add(_localRoute);
            // The router is told which route is local and uses port 32002, the same port given to
            // the configuration above; LocalAddressing and RouteInfo default to 32001 instead.
            _router.LocalRoute = _localRoute;
            _router.Port = 32002;
            _localRoute.Open();
            _router.Open(true);
        }

        /// <summary>
        /// Child routes are disposed before the router that holds them; the demo route may be null,
        /// hence the null-conditional calls.
        /// </summary>
        public void Dispose()
        {
            _localRoute?.Dispose();
            _fileSystemRoute?.Dispose();
            _demoRoute?.Dispose();
            _router?.Dispose();
        }

        /// <summary>
        /// This and the following Send/Request methods only forward to the local route and return
        /// its uint unchanged; nothing is queued or checked here.
        /// </summary>
        public uint SendCommand(string destination, SimpleCommandStruct.SimpleCommandEnum command)
        {
            return _localRoute.SendCommand(destination, command);
        }

        public uint SendCommand(string destination, PointCommandStruct.PointCommandEnum command, bool offnormal)
        {
            return _localRoute.SendCommand(destination, command, offnormal);
        }

        public uint SendManualCommand(string destination, PointCommandStruct.PointCommandEnum command, bool offnormal, List<int> zones)
        {
            return _localRoute.SendManualCommand(destination, command, offnormal, zones);
        }

        public uint SendSmokeControlEnable(string destination, bool enable)
        {
            return _localRoute.SendSmokeControlEnable(destination, enable);
        }

        public uint SendCommand(string destination, BACnetCommandStruct.BACnetCommandEnum command)
        {
            return _localRoute.SendCommand(destination, command);
        }

        public uint RemoteEnable(string destination, bool enable, bool unlimited)
        {
            return _localRoute.RemoteEnable(destination, enable, unlimited);
        }

        /// <summary>
        /// The cast relies on KeypadKey sharing numeric values with KeyPressEnum, since no mapping
        /// is done.
        /// </summary>
        public uint RemoteKeypress(string destination, KeypadKey key)
        {
            return _localRoute.RemoteKeypress(destination, (RemoteKeypressCommandStruct.KeyPressEnum)key);
        }

        public uint SendAck(string destination, SignalTypeId signalType, DateTime time, string signalId)
        {
            return _localRoute.SendAck(destination, signalType, time, signalId);
        }

        public uint RequestVersion(string destination)
        {
            return _localRoute.RequestVersion(destination);
        }

        public uint RequestServerConfiguration(string destination)
        {
            return _localRoute.RequestServerConfiguration(destination);
        }

        public uint AudioRequestServerConfiguration(string destination)
        {
            return _localRoute.AudioRequestServerConfiguration(destination);
        }

        public uint SetServerConfiguration(string destination, ProtocolBuffer message, ProtocolMessage configMessage)
        {
            return _localRoute.SetServerConfiguration(destination, message, configMessage);
        }

        public uint AudioSetServerConfiguration(string destination, ProtocolBuffer message, ProtocolMessage configMessage)
        {
            return _localRoute.AudioSetServerConfiguration(destination, message, configMessage);
        }

        public uint SendBlobRequest(string destination)
        {
            return _localRoute.SendBlobRequest(destination);
        }

        public uint SendRemovePassiveRouteCommand(string destination, string toRemove)
        {
            return _localRoute.SendRemovePassiveRouteCommand(destination, toRemove);
        }

        public uint ChangeInformation(string destination, ProtocolBuffer msg, ProtocolMessage request)
        {
            return _localRoute.ChangeInformation(destination, msg, request);
        }

        public uint Accept(string destination)
        {
            return _localRoute.Accept(destination);
        }

        /// <summary>
        /// Marks the ack in both sets so a signal is acknowledged whether it came from the network
        /// or was created locally.
        /// </summary>
        public void LocalAck(string uri, SignalTypeId signalType, string signalId)
        {
            _masterSignalSet.LocalAck(uri, signalType, signalId);
            _localSignalSet.LocalAck(uri, signalType, signalId);
        }

        /// <summary>
        /// Unlike LocalAck, this also tells the local route, so the clear goes beyond the two
        /// in-memory sets.
        /// </summary>
        public void Clear(string uri, SignalTypeId signalType, string signalId)
        {
            _masterSignalSet.Clear(uri, signalType, signalId);
            _localSignalSet.Clear(uri, signalType, signalId);
            _localRoute.Clear(uri, signalType, signalId);
        }

        public uint RequestInformation(string destination, RequestInformationStruct.RequestTypeEnum request)
        {
            return _localRoute.RequestInformation(destination, request);
        }

        public uint RequestObjectList(string destination)
        {
            return _localRoute.RequestObjectList(destination);
        }

        public uint SendDatabaseImportCommand(string destination)
        {
            return _localRoute.SendDatabaseImportCommand(destination);
        }

        /// <summary>
        /// Builds a signal stamped with the local time and adds it to the local set, not the master
        /// set. With no address the Uri is the local route's Uri; with address "7" and a local Uri
        /// "/L" it becomes "/L/7". LocalSignalSetOnSignalUpdate later strips that prefix again, so
        /// the Uri must keep starting with the local route's Uri.
        /// </summary>
        public void CreateLocalSignal(string address, ObjectTypeId objectType, string objectName, SignalTypeId signalType, string signalName, string signalId, bool offNormal, bool panelAck)
        {
            var s = new Signal
            {
                Uri = string.IsNullOrEmpty(address) ? _localRoute.Uri : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/{1}", _localRoute.Uri, address),
                ObjectTypeId = objectType,
                ObjectName = objectName,
                SignalTypeId = signalType,
                SignalName = signalName,
                SignalId = signalId,
                SignalTime = DateTime.Now,
                OffNormal = offNormal,
                PanelAck = panelAck
            };

            _localSignalSet.Add(s);
        }

        /// <summary>
        /// Outside demo mode the call does nothing and raises no error.
        /// </summary>
        public void DemoSendSignal(string address, ObjectTypeId objectType, string objectName, SignalTypeId signalType, string signalName, bool offNormal)
        {
            if (_demoMode)
            {
                _demoRoute.DemoSendSignal(address, objectType, objectName, signalType, signalName, offNormal);
            }
        }

        /// <summary>
        /// Same as the overload above, but with an unknown object type and an empty object name.
        /// </summary>
        public void DemoSendSignal(string address, SignalTypeId signalType, string signalName, bool offNormal)
        {
            if (_demoMode)
            {
                _demoRoute.DemoSendSignal(address, ObjectTypeId.Unknown, string.Empty, signalType, signalName, offNormal);
            }
        }

        /// <summary>
        /// Unlike CreateLocalSignal, this hands the signal straight to the local route with the
        /// current local time and keeps no copy in either signal set.
        /// </summary>
        public void SendSignal(string address, ObjectTypeId objectType, string objectName, SignalTypeId signalType, string signalId, string signalName, bool offNormal, FenrevelProtocol.RoutingInfo requester = null)
        {
            _localRoute.SendSignal(address, objectType, objectName, signalType, signalId, signalName, offNormal, DateTime.Now, requester, false);
        }

        public void DemoClear()
        {
            if (_demoMode)
            {
                _demoRoute.DemoClear();
            }
        }

        /// <summary>
        /// These CallOn* methods pass each response unchanged to the host interface, together with
        /// its transaction id and routing info.
        /// </summary>
        public void CallOnSignalResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnSignalResponse(tid, m1, ri);
        }

        public void CallOnCommandResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnCommandResponse(tid, m1, ri);
        }

        public void CallOnVersionResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnVersionResponse(tid, m1, ri);
        }

        public void CallOnRoutingState(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnRoutingState(tid, m1, ri);
        }

        public void CallOnConfigurationResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnConfigurationResponse(tid, m1, ri);
        }

        public void CallOnAudioConfigurationResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnAudioConfigurationResponse(tid, m1, ri);
        }

        public void CallOnBlobResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnBlobResponse(tid, m1, ri);
        }

        public void CallOnMaintenanceResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnMaintenanceResponse(tid, m1, ri);
        }

        public void CallOnInformation(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnInformation(tid, m1, ri);
        }

        public void CallOnMultipleInformation(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnMultipleInformation(tid, m1, ri);
        }

        public void CallOnObjectListResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnObjectListResponse(tid, m1, ri);
        }

        public void CallOnDatabaseImportCommand(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnDatabaseImportCommand(tid, m1, ri);
        }

        /// <summary>
        /// Fills the client's identity and licence details from the host interface, for answering a
        /// client-information request.
        /// </summary>
        public void CallOnClientInformationRequest(out string name, out string databaseRevision, out string databaseServerClientUri, out string databaseServerClientIP, out uint[] licenseObjectCount)
        {
            _interface.OnClientInformationRequest(out name, out databaseRevision, out databaseServerClientUri, out databaseServerClientIP, out licenseObjectCount);
        }

        /// <summary>
        /// Returns the host's result; data holds whatever the host gives back for the path.
        /// </summary>
        public bool CallOnClientSpecialBlobRead(string path, out byte[] data)
        {
            return _interface.OnSpecialBlobRequest(path, out data);
        }

        public void CallOnAsyncRemoteData(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _interface.OnAsyncRemoteData(tid, m1, ri);
        }

        /// <summary>
        /// Converts a wire signal into a Signal and adds it to the master set. The enums are cast
        /// through int, so the wire and local numbering must match. Wire times are converted to
        /// local time, and LastUpdateTime starts equal to SignalTime. Byte flags count as true when
        /// non-zero. The sender's routing source becomes the Uri, and LocalAck, Unreliable and
        /// Marked keep their default false.
        /// </summary>
        public void OnSignal(ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            var s = new Signal();
            var signal = m1.Signal;
            s.Uri = ri.Source;
            s.ObjectTypeId = (ObjectTypeId)(int)signal.ObjectType;
            s.ObjectName = signal.ObjectName;
            s.SignalId = signal.SignalId;
            s.SignalTypeId = (SignalTypeId)(int)signal.SignalType;
            s.SignalName = signal.SignalName;
            s.SignalTime = signal.SignalTime.ToLocalTime();
            s.LastUpdateTime = s.SignalTime;
            s.OffNormal = signal.OffNormal != 0;
            s.PanelAck = signal.PanelAck != 0;
            s.WalkTest = signal.InWalkTest != 0;

            _masterSignalSet.Add(s);
        }

        public void OnSignalResponse(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            // START and STOP bracket a refresh from one source: START marks its signals in the
            // master set and STOP sweeps them. The cascade scope widens both steps. Signals
            // re-sent in between arrive through OnSignal. Any other response code except
            // ROUTER_STOP is ignored.
            switch (m1.SignalResponse.ResponseCode)
            {
                case SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_START:    // Mark
                    _masterSignalSet.Mark(ri.Source, m1.SignalResponse.Scope == SignalResponseStruct.SignalResponseScopeEnum.SRS_CASCADE);
                    // Runs right after marking, so the master set can unmark whatever matches the
                    // local set before the sweep.
                    _masterSignalSet.UnMark(_localSignalSet);
                    break;
                case SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_STOP:    // Sweep
                    _masterSignalSet.Sweep(ri.Source, m1.SignalResponse.Scope == SignalResponseStruct.SignalResponseScopeEnum.SRS_CASCADE);
                    break;
                case SignalResponseStruct.SignalResponseEnum.SR_ROUTER_STOP:
                    CallOnSignalResponse(tid, m1, ri);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies to everything from the source, and with cascade scope to wider scope as well; no
        /// single signal is picked out.
        /// </summary>
        public void OnSignalSetNormal(ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            _masterSignalSet.SetNormal(ri.Source, m1.SignalSetNormal.Scope == SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_CASCADE);
        }

        public void OnSignalClear(ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            // A signal type of zero means clear everything from the source, with the scope flag
            // choosing cascade. Any other value clears the one signal named by type and id.
            if (m1.SignalClear.SignalType == 0)
            {
                _masterSignalSet.Clear(ri.Source, m1.SignalClear.Scope == SignalClearStruct.SignalClearScopeEnum.SCS_CASCADE);
            }
            else
            {
                _masterSignalSet.Clear(ri.Source, (SignalTypeId)(int)m1.SignalClear.SignalType, m1.SignalClear.SignalId);
            }
        }

        public void OnRoutingState(uint tid, ProtocolMessage m1, FenrevelProtocol.RoutingInfo ri)
        {
            CallOnRoutingState(tid, m1, ri);
        }

        /// <summary>
        /// The set is chosen by reference. Master-set changes go to the host. Any other set, which
        /// here can only be _localSignalSet, has its change sent out on the network.
        /// </summary>
        void ISignalUpdater.OnSignalUpdate(MasterSignalSet ths, Signal e)
        {
            if (ths == _masterSignalSet)
            {
                _interface.OnSignalUpdate(e);
            }
            else
            {
                LocalSignalSetOnSignalUpdate(e);
            }
        }

        /// <summary>
        /// Deletions are passed on only for the master set; local-set deletions are not reported or
        /// sent anywhere.
        /// </summary>
        void ISignalUpdater.OnSignalDelete(MasterSignalSet ths, Signal e)
        {
            if (ths == _masterSignalSet)
            {
                _interface.OnSignalDelete(e);
            }
        }

        /// <summary>
        /// Serializes a local signal as a message of type 35 and routes it at event priority. The
        /// signal time is sent in UTC, and InWalkTest is not set. The routing source is the signal
        /// Uri with the local route's Uri cut off the front, so "/L/7" under local Uri "/L" becomes
        /// "/7", and a Uri equal to it becomes empty. A Uri shorter than the local one makes
        /// Substring throw.
        /// </summary>
        public void LocalSignalSetOnSignalUpdate(Signal e)
        {
            var pb = new ProtocolBuffer();
            var rpb = new RoutableBuffer(pb, 20u);
            var pm = new ProtocolMessage(pb)
            {
                MessageType = (ushort)35
            };

            pm.Tid = _outgoingTid++;
            var ss = pm.Signal;
            ss.SignalTime = e.SignalTime.ToUniversalTime();
            ss.ObjectType = (uint)e.ObjectTypeId;
            ss.ObjectName = e.ObjectName;
            ss.SignalType = (uint)e.SignalTypeId;
            ss.SignalName = e.SignalName;
            ss.SignalId = e.SignalId;
            ss.OffNormal = (byte)(e.OffNormal ? 1 : 0);
            ss.PanelAck = (byte)(e.PanelAck ? 1 : 0);

            bool done = true;
            // Both To calls share the done flag, and the routing info is attached to the routable
            // buffer only after both are written.
            pm.To(ref done);
            var pb2 = new ProtocolBuffer();
            var ri = new FenrevelProtocol.RoutingInfo(pb2)
            {
                Source = e.Uri.Substring(_localRoute.Uri.Length),
                Dest = _localRoute.Uri
            };

            ri.To(ref done);
            rpb.RoutingInfo = pb2;
            _localRoute.RouteTo(pb, Router.EventPriority);
        }
    }

    /// <summary>
    /// Holds one alarm or event signal as kept in the signal sets, where Key identifies it and
    /// Marked is set and cleared by the mark/sweep pass.
    /// </summary>
    public sealed class Signal
    {
        public string Uri { get; set; } = string.Empty;

        /// <summary>
        /// All fields are strings, enums, DateTime or bool, so the memberwise copy shares no
        /// mutable state with the original.
        /// </summary>
        public Signal ShallowCopy()
        {
            return (Signal)MemberwiseClone();
        }

        public ObjectTypeId ObjectTypeId { get; set; }

        public string ObjectName { get; set; } = string.Empty;

        public SignalTypeId SignalTypeId { get; set; }

        public string SignalId { get; set; }

        public string SignalName { get; set; } = string.Empty;

        public DateTime SignalTime { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public bool OffNormal { get; set; }

        public bool PanelAck { get; set; }

        public bool LocalAck { get; set; }

        public bool Unreliable { get; set; }

        public bool WalkTest { get; set; }

        public string Key => CreateKey(Uri, SignalTypeId, SignalId);

        /// <summary>
        /// Joins the three parts with "|". The enum is written through its ToString, and a null
        /// SignalId adds nothing, so uri "/L/7" with a null id gives "/L/7|&lt;type&gt;|".
        /// </summary>
        public static string CreateKey(string uri, SignalTypeId signalType, string signalId)
        {
            return uri + "|" + signalType + "|" + signalId;
        }

        public bool Marked { get; set; }
    }

    public sealed class VersionInfo
    {
        public uint Major { get; set; }

        public uint Minor { get; set; }

        public uint Build { get; set; }

        public string PanelType { get; set; }

        public string DBVersionInfo { get; set; }
    }

    /// <summary>
    /// Addressing data whose port defaults to 32001, not the 32002 the client uses.
    /// </summary>
    public sealed class LocalAddressing
    {
        public int Port { get; set; } = 32001;

        public string UriPrefix { get; set; } = string.Empty;

        public string DeviceName { get; set; } = string.Empty;

        public string IPAddress { get; set; } = string.Empty;
    }

    /// <summary>
    /// Connection details for one route; port and empty string defaults match LocalAddressing.
    /// </summary>
    public sealed class RouteInfo
    {
        public ObjectTypeId Type { get; set; }

        public string Password { get; set; } = string.Empty;

        public string Username { get; set; } = string.Empty;

        public string IPOrNetBIOSName { get; set; } = string.Empty;

        public int Port { get; set; } = 32001;

        public string UriPrefix { get; set; } = string.Empty;
    }

    public sealed class ObjectListEntry
    {
        public string URI { get; set; }

        public ObjectTypeId Type { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Result of an object-list request; when Error is set, Code holds the reason.
    /// </summary>
    public sealed class ObjectListData
    {
        public bool Error { get; set; }

        public ObjectListErrorStruct.ObjectListErrorResponseEnum Code { get; set; }

        public ObjectListEntry[] ObjectList { get; set; }
    }

    public sealed class InformationPanel
    {
        public string IPAddress { get; set; }

        public uint Port { get; set; }

        public string UserCode { get; set; }

        public string Version { get; set; }

        public uint IsNetworked { get; set; }

        public uint NetworkID { get; set; }

        public uint PanelID { get; set; }

        public string DisplayPanelName { get; set; }

        public uint BuildingAssignment { get; set; }

        public string BuildingName { get; set; }

        public uint UDPServerPort { get; set; }

        public uint UDPClientPort { get; set; }
    }

    public sealed class InformationModule
    {
        public uint Address { get; set; }

        public uint Flags { get; set; }
    }

    public sealed class InformationVm1000Module
    {
        public uint Address { get; set; }

        public uint Flags { get; set; }

        public uint Sb24Mask { get; set; }

        public string NetBiosName { get; set; }

        public string LocalIp { get; set; }

        public string Gateway { get; set; }

        public string SubnetMask { get; set; }
    }

    public sealed class InformationPointPhoto
    {
        public string Current { get; set; }

        public string Peak { get; set; }

        public string DaySensitivity { get; set; }

        public string NightSensitivity { get; set; }

        public string Drift { get; set; }

        public string DriftLimit { get; set; }

        public string DriftAlert { get; set; }

        public string NFPACompliant { get; set; }
    }

    public sealed class InformationPointHeat
    {
        public string Current { get; set; }

        public string Peak { get; set; }

        public string AlarmSetPoint { get; set; }

        public string LowSetPoint { get; set; }

        public string LowPeak { get; set; }

        public string RORPeak { get; set; }
    }

    public sealed class InformationPointCO
    {
        public string Current { get; set; }

        public string Peak { get; set; }

        public string SeventyPPMTimer { get; set; }

        public string SeventyPPMPeak { get; set; }

        public string OneFiftyPPMTimer { get; set; }

        public string OneFiftyPPMPeak { get; set; }

        public string FourHundredPPMTimer { get; set; }

        public string FourHundredPPMPeak { get; set; }

        public string LifeRemaining { get; set; }
    }

    /// <summary>
    /// Information about one addressed point. Photo, Heat and CO are separate holders for the
    /// sensor-specific readings; nothing here sets them.
    /// </summary>
    public sealed class InformationPoint
    {
        public uint Address { get; set; }

        public uint SubAddress { get; set; }

        public uint Flags { get; set; }

        public uint[] Zones { get; set; }

        public InformationPointPhoto Photo { get; set; }

        public InformationPointHeat Heat { get; set; }

        public InformationPointCO CO { get; set; }

        public string RunTime { get; set; }

        public string Protocol { get; set; }

        public string TypeString { get; set; }

        public string DeviceDate { get; set; }

        public string SmartBaseDate { get; set; }
    }

    public sealed class InformationZone
    {
        public uint ZoneNumber { get; set; }

        public string Style { get; set; }

        public string AbortSwitchStyle { get; set; }

        public uint Flags { get; set; }

        public uint AlarmCount { get; set; }

        public string DaySensitivity { get; set; }

        public string NightSensitivity { get; set; }

        public string HeatSensitivity { get; set; }

        public string ComboHeatSensitivity { get; set; }

        public string LowTempHeatSensitivity { get; set; }

        public string PredischargeSecTimer { get; set; }

        public string ManRelPredischargeSecTimer { get; set; }

        public string SoakTime { get; set; }

        public string AutoSilenceMinTimer { get; set; }

        public string AutoUnsilenceMinTimer { get; set; }

        public string SilenceInhibitMinTimer { get; set; }

        public string RestoreDelaySecTimer { get; set; }

        public string ActivationDelaySecTimer { get; set; }

        public string PredischargeOutputPattern { get; set; }

        public string OutputPattern { get; set; }

        public string TestFrequency { get; set; }

        public string TestMonths { get; set; }

        public string TestDayOfMonth { get; set; }

        public string TestDays { get; set; }

        public string TestTime { get; set; }

        public string ValidationTime { get; set; }

        public string EnabledLEDStatusTracking { get; set; }

        public string AllowMultipleActivations { get; set; }
    }

    /// <summary>
    /// Client information fields; they line up with the values gathered by
    /// CallOnClientInformationRequest, though that method returns a uint array where
    /// LicenseObjectCount is a single int.
    /// </summary>
    public sealed class InformationClient
    {
        public string DatabaseRevision { get; set; }

        public string DatabaseServerClientUri { get; set; }

        public string DatabaseServerClientIP { get; set; }

        public int LicenseObjectCount { get; set; }
    }

    public sealed class InformationRennoVexServer
    {
        public string ComputerName { get; set; }

        public string IPAddressList { get; set; }

        public string CloudAlternateHostname { get; set; }

        public string Version { get; set; }
    }

    public sealed class InformationStringPropertyItem
    {
        public string ItemName { get; set; }

        public string ItemValue { get; set; }

        public int PropertyID { get; set; }

        public int DataType { get; set; }
    }

    public sealed class InformationPropertyDataItem
    {
        public string Address { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public sealed class InformationBACnetGlobal
    {
        public int ClientPort { get; set; }

        public uint ClientID { get; set; }

        public string ClientName { get; set; }

        public uint WhoIsWait { get; set; }

        public uint BBMDAddress { get; set; }

        public uint BBMDPort { get; set; }

        public uint BBMDTimeToLive { get; set; }

        public uint ClientAddress { get; set; }
    }

    public sealed class InformationBACnetDevice
    {
        public uint PollDelay { get; set; }

        public uint KeepAliveDelay { get; set; }

        public uint WhoIsDelay { get; set; }

        public bool UseGetEventInformation { get; set; }

        public bool UseReadPropertyMultiple { get; set; }

        public bool UseObjectListByArrayIndex { get; set; }

        public bool EventsByNotification { get; set; }
    }

    public sealed class InformationBACnetNotificationClass
    {
        public bool AckRequired { get; set; }

        public bool UseObjectID { get; set; }

        public int DOW { get; set; }

        public uint StartTime { get; set; }

        public uint StopTime { get; set; }

        public bool UseConfirmed { get; set; }

        public int ProcessID { get; set; }

        public bool ProgrammedInDevice { get; set; }
    }

    /// <summary>
    /// BACnet object description; Device and NotificationClass each hold the settings for one
    /// object kind.
    /// </summary>
    public sealed class InformationBACnetObject
    {
        public string ObjectName { get; set; }

        public uint ObjectType { get; set; }

        public uint ObjectInstance { get; set; }

        public string Description { get; set; }

        public uint NotificationClassInstance { get; set; }

        public InformationBACnetDevice Device { get; set; }

        public InformationBACnetNotificationClass NotificationClass { get; set; }
    }

    public sealed class InformationGuardianSensor
    {
        public string SensorId { get; set; }

        public bool Test { get; set; }

        public string Ip { get; set; }

        public string Facility { get; set; }

        public string Floor { get; set; }

        public string Location { get; set; }

        public string Description { get; set; }

        public string SiteId { get; set; }

        public string ConfidenceLevel { get; set; }

        public string Range { get; set; }

        public string Direction { get; set; }

        public string DataCloset { get; set; }

        public string SwitchName { get; set; }

        public string SwitchPort { get; set; }

        public string Temperature { get; set; }

        public string SensorVersion { get; set; }

        public string SystemType { get; set; }
    }

    public sealed class InformationAudio
    {
        public string Route { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public int SIPPort { get; set; }
    }
}
