/*
 * Builds XML event messages for a panel server, broadcasts them to every registered client
 * connection and forwards each event to the panel connection through OnEvent. SendEvent makes a
 * unique key for each point or panel condition, stamps the event with a sequence number and the
 * time, and keeps active off-normal events in EventCache. The reset, ack and refresh methods later
 * change or replay those cached events. Two locks are used: _panelConnections guards the client
 * list, and _lock guards the sequence counter, the cache and the silence broadcast. A background
 * loop runs from construction until Dispose cancels it.
 */
#nullable disable

using Fenrevel.Core.App;
using Fenrevel.Panels.Configuration;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using static Fenrevel.Panels.Common.XmlDocumentExtensions;

namespace Fenrevel.Panels.Common
{
    public class ServerEventQueue : IDisposable
    {
        private const string DateFormat = "MM/dd/yyyy";
        /// <summary>
        /// 12-hour time with an AM/PM suffix, for example 02:05:09PM. SendEvent uses it only when
        /// the panel's AmPmTimeDisplay option is set. The reset, ack and refresh paths always use
        /// it.
        /// </summary>
        private const string TimeFormat = "hh:mm:sstt";
        private const string MilitaryTimeFormat = "HH:mm:ss";
        private const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss";
        /// <summary>
        /// Bit values combined into Event.Flags: an off-normal and acknowledged event has Flags 3,
        /// an off-normal event that has not been acknowledged has Flags 1, and a restore has Flags
        /// 0.
        /// </summary>
        private const int FLAG_OFFNORMAL = 1;
        private const int FLAG_ACK = 2;

        private readonly TimeSpan ResoundTimeout = TimeSpan.FromMinutes(2);

        private readonly TcpServer _server;
        /// <summary>
        /// Last sequence number given out, kept in 1..65535. It is read and advanced only under
        /// _lock.
        /// </summary>
        private int _lastEventSequence;
        private IServerPanelConnection _panelConnection;
        /// <summary>
        /// Last silence state sent, so that Refresh can resend it to clients before replaying the
        /// cache.
        /// </summary>
        private bool _silenceStatus;

        /// <summary>
        /// Registered client connections that receive every broadcast. Only the keys are used when
        /// sending, and every access here locks the dictionary itself.
        /// </summary>
        private readonly Dictionary<ServerConnection, int> _panelConnections = new Dictionary<ServerConnection, int>();

        /// <summary>
        /// Guards the sequence counter, EventCache and the silence broadcast. Monitor locks are
        /// re-entrant, so a method that holds it can call Send or SendSilenceStatus, which take it
        /// again.
        /// </summary>
        private readonly object _lock = new object();

        private readonly System.Threading.CancellationTokenSource _cancellationTokenSource = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Active off-normal events keyed by the unique string that SendEvent builds, for example
        /// "3P5-12-2:0". The reset methods replace the whole dictionary while holding _lock.
        /// </summary>
        public Dictionary<string, Event> EventCache { get; set; } = new Dictionary<string, Event>();

        public ServerEventQueue(TcpServer server, IServerPanelConnection panelConnection, IApplicationExit exiter)
        {
            _server = server;
            _panelConnection = panelConnection;

            // Starts the background loop without awaiting it. It runs until Dispose cancels the
            // token.
            _ = Task.Run(async () =>
            {
                await ResoundTask();
            }).WithLoggingAndStop(exiter);
        }

        public Action<int, bool> OnPcConnectChanged { get; set; }

        public bool PcConnectTrouble { get; private set; }

        public int Count { get { return _panelConnections.Count; } }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same connection is added twice.
        /// </summary>
        public void Add(ServerConnection panel)
        {
            lock (_panelConnections)
            {
                _panelConnections.Add(panel, 1);
            }
        }

        public void Remove(ServerConnection panel)
        {
            lock (_panelConnections)
            {
                _panelConnections.Remove(panel);
            }
        }

        public void SendEvent(bool offnormal, bool ack, PointAddress address, int category, int troubleType, EventState eventState, PointFunction pointType, int hardwareType, string description = null)
        {
            var cat = category;

            string strUnique;

            // A PLinkId and PointId of -1 mark a panel-level condition. Its key depends on the
            // trouble type: PC connect, network port trouble, port reversal or a generic "panel"
            // key.
            if (address.PLinkId == -1 && address.PointId == -1)
            {
                if (troubleType == (int)PanelFlash.PanelTroubles.PcConnectTrobuleSection)
                {
                    strUnique = $"PCCONNECT{address.SubpointId:D3}";
                }
                else if (troubleType == (int)PanelFlash.PanelTroubles.NetworkPort1Trouble)
                {
                    strUnique = "NWP_TRB" + address.NetworkId;
                }
                else if (troubleType == (int)PanelFlash.PanelTroubles.NetworkPort1Reversed)
                {
                    strUnique = "NWP_REV" + address.NetworkId;
                }
                else
                {
                    strUnique = "panel" + troubleType + "ct4";
                }
            }
            else
            {
                // A point function of 0 with hardware type 0 marks a device-level trouble. For
                // example, PLinkType 3, PLinkId 5 and trouble 9 give "3D5-9". Subpoints 1..254 add
                // a third part, so point 12 subpoint 2 gives "3P5-12-2". Subpoints 0, 255 and -1
                // give "3P5-12".
                if ((int)pointType == 0 && hardwareType == 0)
                {
                    strUnique = $"{(int)address.PLinkType}D{address.PLinkId}-{troubleType}";
                }
                else if (address.SubpointId > 0 && address.SubpointId != 255)
                {
                    strUnique = $"{(int)address.PLinkType}P{address.PLinkId}-{address.PointId}-{address.SubpointId}";
                }
                else
                {
                    strUnique = $"{(int)address.PLinkType}P{address.PLinkId}-{address.PointId}";
                }
            }

            // The network id is appended so that equal addresses on different networks stay apart,
            // for example "3P5-12:0" on network 0.
            strUnique += ":" + address.NetworkId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // A restore keeps the category of the alarm it clears, which LookupCategory takes from
            // the cached event. Events passed in as Restore or PointTrouble keep their own
            // category.
            if (!offnormal && category != (int)EventCategoryEnum.Restore && category != (int)EventCategoryEnum.PointTrouble)
            {
                // Look up the event
                cat = LookupCategory(strUnique);
            }

            // This description forces the event into a restore, so the cache step below removes
            // its key instead of storing it.
            if (description == "Bad Event")
            {
                cat = (int)EventCategoryEnum.Restore;
                offnormal = false;
            }

            // A remote device trouble on an Nvrn or Nvrn24 PLink carries its network id as the
            // port number. All other events use -1.
            var networkPort=-1;
            if (troubleType == (int)PanelFlash.PanelTroubles.RemoteDeviceTrouble)
            {
                if (address.PLinkType == PanelFlash.PLinkDeviceType.Nvrn || address.PLinkType == PanelFlash.PLinkDeviceType.Nvrn24)
                {
                    networkPort = address.NetworkId;
                }
            }

            // The sequence wraps before 65536 and skips 0. For example, 65535 followed by an
            // increment becomes 65536, which is reset to 1. Events sent at once from two threads
            // take their numbers under the lock, so no number is given twice.
            int sequence;
            lock (_lock)
            {
                if (++this._lastEventSequence >= 65536)
                {
                    this._lastEventSequence = 1;
                }
                sequence = _lastEventSequence;
            }

            // Local time fills Date and Time, and UTC time fills UtcTime. The panel's
            // AmPmTimeDisplay flag chooses between the 12-hour and 24-hour time format.
            var time = DateTime.Now;
            var utcTime = DateTime.UtcNow;
            var timeFormat = (_server.PanelConfiguration.GetStruct<PanelFlash.SystemOptions>().SystemOptionFlags & PanelFlash.SystemOptionFlags.AmPmTimeDisplay) != 0
                ? TimeFormat
                : MilitaryTimeFormat;

            // The formatted fields go into the XML. The raw fields (offnormal, address, category
            // and the rest) are kept so that Send(Event) can rebuild the OnEvent call when the
            // event is replayed later. Category holds the looked-up cat, while category holds the
            // argument as passed.
            var evnt = new Event
            {
                Date = time.ToString(DateFormat, CultureInfo.InvariantCulture),
                Time = time.ToString(timeFormat, CultureInfo.InvariantCulture),
                UtcTime = utcTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture),
                Sequence = sequence.ToString(),
                Description = description,
                State = (offnormal ? eventState : EventState.Restore).ToString(),
                ContactId = "CID",
                SiaReportingCode = "SIA",
                Category = cat,
                Flags = (offnormal ? FLAG_OFFNORMAL : 0) + (ack ? FLAG_ACK : 0),
                PnlTbl = troubleType,
                DataItem = new Point { Id = strUnique, NwPid = address.NetworkId, PLink = null },
                offnormal = offnormal,
                address = address,
                category = category,
                troubleType = troubleType,
                eventState = eventState.ToString(),
                pointType = pointType.ToString(),
                hardwareType = hardwareType,
                description = description
            };

            // A PLink element is added only for device events. A point element is added under it
            // only when a point id is present.
            if (address.PLinkId != -1)
            {
                evnt.DataItem.PLink = new PLink
                {
                    Id = address.PLinkId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Name = $"PLink {address.PLinkId}",
                    Type = address.PLinkType.ToString(),
                    TypeEnum = (int)address.PLinkType,
                    PLinkTbl = troubleType,
                    NetworkPort = networkPort,
                    Point = null
                };

                if (address.PointId != -1)
                {
                    // The point id is the point number plus the subpoint number when the subpoint
                    // is not -1. For example, point 12 with subpoint 2 gives "12.2", and point 12
                    // with subpoint -1 gives "12".
                    evnt.DataItem.PLink.Point = new HardwarePoint
                    {
                        Id = address.PointId.ToString(System.Globalization.CultureInfo.InvariantCulture) + (address.SubpointId != -1 ? "." + address.SubpointId.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty),
                        Name = description,
                        PointTypeAsString = pointType.ToString(),
                        PointFunction = (int)pointType,
                        PointType = hardwareType,
                        PointTrouble = troubleType
                    };
                }
            }

            // FormatEvent also fills in the panel name and serial from the current configuration
            // before the event is serialized.
            var result = FormatEvent(evnt);

            // Send the event.
            Send(result, true);

            // The panel connection gets the original arguments, not the resolved cat or the "Bad
            // Event" override.
            _panelConnection.OnEvent(offnormal, ack, address, category, troubleType, eventState, pointType, hardwareType, description);

            // Silence, cancel, reset and the silence and resound switch events are broadcast but
            // never enter or leave the cache. Other off-normal events replace any entry with the
            // same key, and other restores remove it.
            if (cat != (int)EventCategoryEnum.Silence
                && cat != (int)EventCategoryEnum.Cancel
                && cat != (int)EventCategoryEnum.Reset
                && troubleType != (int)PanelFlash.PanelTroubles.SilenceSwitch
                && troubleType != (int)PanelFlash.PanelTroubles.ResoundSwitch)
            {
                // Update event cache.
                lock (_lock)
                {
                    if (offnormal)
                    {
                        EventCache[strUnique] = evnt;
                    }
                    else
                    {
                        EventCache.Remove(strUnique);
                    }
                }
            }
        }

        // When a reset is performed, all fire category points must be cleared from the event cache
        public void ResetFireEvents()
        {
            // The whole loop runs under _lock, so SendEvent cannot change the cache while it is
            // read and rebuilt. Matching events are restored and broadcast. All others are copied
            // into the new dictionary.
            lock (_lock)
            {
                // Create a new event cache
                var newcache = new Dictionary<string, Event>();

                // look through the event cache for fire category items
                foreach (var evt in EventCache)
                {
                    if (evt.Value.Category == (int)EventCategoryEnum.Fire ||
                        evt.Value.Category == (int)EventCategoryEnum.Waterflow ||
                        evt.Value.Category == (int)EventCategoryEnum.CO ||
                        evt.Value.Category == (int)EventCategoryEnum.MedAlert ||
                        evt.Value.Category == (int)EventCategoryEnum.TornadoAlert ||
                        evt.Value.Category == (int)EventCategoryEnum.ProcessAlert ||
                        evt.Value.Category == (int)EventCategoryEnum.SecurityAlert || 
                        evt.Value.Category == (int)EventCategoryEnum.EcsAlarm)
                    {
                        var current = evt.Value;
                        // Remove from event cache
                        current.Flags &= ~(FLAG_OFFNORMAL | FLAG_ACK);
                        current.State = EventState.Restore.ToString();
                        // The restore is stamped with the current time, always in the 12-hour
                        // format.
                        current.Date = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                        current.Time = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                        current.UtcTime = DateTime.UtcNow.ToString(DateTimeFormat, CultureInfo.InvariantCulture);

                        // send visual notification
                        var result = FormatEvent(current);
                        // Send to everyone
                        Send(result, true);

                        // The restored event is also replayed to the panel connection from its
                        // stored raw fields.
                        Send(current);

                    }
                    else
                    {
                        // Events in non-fire categories are carried over unchanged.
                        newcache[evt.Key] = evt.Value;
                    }
                }

                // Update the event cache
                this.EventCache = newcache;

                // Once the cache is replaced, a Cancel-category "Reset" info event is sent through
                // the server's event queue. Its category keeps it out of the cache.
                _server.EventQueue.SendEvent(true, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = -1 }, (int)EventCategoryEnum.Cancel, 0, EventState.Info, PointFunction.ResetSwitch, 0, "Reset");

                // A reset also ends any silence, and clients are told so.
                SendSilenceStatus(false);
            }
        }

        // When a reset is performed, all ECS category events that are not still active must be cleared from the event cache
        public void ResetEcsEvents()
        {
            lock (_lock)
            {
                // Create a new event cache
                var newcache = new Dictionary<string, Event>();

                // look through the event cache for ECS category items
                foreach (var evt in EventCache)
                {
                    // Only ECS alarm and remote device events are cleared here. Everything else is
                    // kept.
                    if (evt.Value.Category == (int)EventCategoryEnum.EcsAlarm ||
                        evt.Value.Category == (int)EventCategoryEnum.RemoteDevice)
                    {
                        var current = evt.Value;
                        // Remove from event cache
                        current.Flags &= ~(FLAG_OFFNORMAL | FLAG_ACK);
                        current.State = EventState.Restore.ToString();
                        current.Date = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                        current.Time = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                        current.UtcTime = DateTime.UtcNow.ToString(DateTimeFormat, CultureInfo.InvariantCulture);

                        // send visual notification
                        var result = FormatEvent(current);
                        // Send to everyone
                        Send(result, true);

                        Send(current);
                    }
                    else
                    {
                        newcache[evt.Key] = evt.Value;
                    }
                }

                // Update the event cache
                this.EventCache = newcache;

                // This path sends a Reset-category event, where the fire reset sends a
                // Cancel-category one.
                _server.EventQueue.SendEvent(true, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = -1 }, (int)EventCategoryEnum.Reset, 0, EventState.Info, PointFunction.ResetSwitch, 0, "Reset");

                SendSilenceStatus(false);
            }
        }

        public void Ack(XmlElement msg)
        {
            // A missing message or id element gives an empty id. The key always adds ":0", so only
            // events on network 0 can be found; an id of "3P5-12" looks up "3P5-12:0". An unknown
            // key does nothing.
            var id = msg?.GetElementsByTagName("id").Item(0)?.InnerText;
            if (id == null) { id = string.Empty; }

            // Get d:p from event cache      
            var strUnique = id + ":0";

            // Find event in cache and update it to acked.
            lock (_lock)
            if (EventCache.ContainsKey(strUnique))
            {
                var evt = EventCache[strUnique];
                // Sets the FLAG_ACK bit and leaves the off-normal bit as it is, so an active alarm
                // goes from Flags 1 to 3.
                evt.Flags |= 2; // Acked.

                // Update time/date
                evt.Date = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                evt.Time = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture); ;
                evt.UtcTime = DateTime.UtcNow.ToString(DateTimeFormat, CultureInfo.InvariantCulture); ;

                // Update all clients.
                var result = FormatEvent(evt);

                // The acked event is sent to all clients and to the panel connection, which gets
                // ack true from the flags.
                Send(result, true);

                Send(evt);
            }
        }

        // Function to refresh the client event list
        public void Refresh()
        {
            (new System.Threading.Thread(() =>
            {
                // Runs on a new thread after a one-second wait, so Refresh returns at once.
                System.Threading.Thread.Sleep(1000);

                // Must protect the event cache with a mutex.
                lock (_lock)
                {
                    // First send the silence status.
                    this.SendSilenceStatus(_silenceStatus);

                    // Each cached event is cloned before its time and sequence are changed, so the
                    // stored event keeps its own values. Clients receive, in order, the silence
                    // state, every cached event and a refreshend marker.
                    foreach (var evt in EventCache)
                    {
                        // Must add instead of replace!
                        var current = DeepClone<Event>(evt.Value);

                        // Update Date/Time
                        current.Date = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                        current.Time = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                        current.UtcTime = DateTime.UtcNow.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                        // Sequence "0" marks a replayed event rather than a new one.
                        current.Sequence = "0";

                        // Add to client list non-destructively...
                        var result = FormatEvent(current);

                        Send(result, true);

                        Send(current);
                    }
                    // Finally send an end notification.
                    var end = new XmlDocument();
                    // An empty refreshend element tells clients that the replay is complete.
                    var refend = end.CreateElement("refreshend");
                    end.AppendChild(refend);
                    Send(end, true);
                }
            })).Start();
        }

        /// <summary>
        /// Disabling a point sends an off-normal Disable event, which goes into the cache. Enabling
        /// sends a restore, whose category is looked up from that cached entry.
        /// </summary>
        public void Enable(PointAddress address, bool toEnable)
            => SendEvent(!toEnable, false, address, (int)EventCategoryEnum.Disable, 17, toEnable ? EventState.Restore : EventState.Disable, PointFunction.Firedrill, 1, null);

        /// <summary>
        /// The alarm category comes from the configured point function (see GetCategoryValue).
        /// </summary>
        public void Activate(PointAddress address, bool toActivate)
            => SendEvent(toActivate, false, address, (int)GetCategoryValue(address), 0, toActivate ? EventState.Alarm : EventState.Restore, PointFunction.Firedrill, 1, null);

        public void SendSilenceStatus(bool toSilence)
        {
            // The state is stored before the lock is taken, so that Refresh can resend it.
            _silenceStatus = toSilence;

            lock (_lock)
            {
                var doc = new XmlDocument();
                var elt = doc.CreateElement("silenced");
                // Clients receive a silenced element with the text yes or no.
                elt.InnerText = toSilence ? "yes" : "no";
                doc.AppendChild(elt);
                Send(doc, true);
            }
        }

        public void SendPcConnectEvent(bool inTrouble, bool ack, int index)
        {
            // The trouble flag is set before the event goes out, and listeners are notified after
            // it.
            PcConnectTrouble = inTrouble;
            // The key is built from the index, so index 2 on network 0 gives "PCCONNECT002:0". A
            // trouble event is cached and a later clear removes it.
            _server.EventQueue.SendEvent(inTrouble, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = index }, (int)EventCategoryEnum.PointTrouble, (int)PanelFlash.PanelTroubles.PcConnectTrobuleSection, EventState.Trouble, PointFunction.Firedrill, 0, $"PC Connect {index}");
            OnPcConnectChanged?.Invoke(index, inTrouble);
        }

        public void SendDrillEvent()
        {
            // The drill is sent as an off-normal Fire alarm, so it enters the cache and is cleared
            // by ResetFireEvents.
            _server.EventQueue.SendEvent(true, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = -1 }, (int)EventCategoryEnum.Fire, 17, EventState.Alarm, PointFunction.SilenceSwitch, 0, "Fire Drill");
        }

        public void SendWalkTestStartEvent()
        {
            // Both walk test events are sent as off-normal PointTrouble events, each with its own
            // panel trouble type.
            _server.EventQueue.SendEvent(true, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = -1 }, (int)EventCategoryEnum.PointTrouble, (int)PanelFlash.PanelTroubles.TestModeSwitch, EventState.Info, PointFunction.Firedrill, 0, "Walk Test Start");
        }

        public void SendWalkTestEndEvent()
        {
            _server.EventQueue.SendEvent(true, false, new PointAddress { PLinkType = (PanelFlash.PLinkDeviceType)8, PLinkId = -1, PointId = -1, SubpointId = -1 }, (int)EventCategoryEnum.PointTrouble, (int)PanelFlash.PanelTroubles.TestCompleteIndication, EventState.Info, PointFunction.Firedrill, 0, "Walk Test End");
        }

        public void SendResound24HourEvent()
        {
            // Sends a bare resound24hour element to all clients. Nothing is cached and the panel
            // connection is not told.
            var doc = new XmlDocument();
            var elt = doc.CreateElement("resound24hour");
            doc.AppendChild(elt);
            Send(doc, true);
        }

        private XmlDocument FormatEvent(Event e) 
        { 
            // The name and serial are read from the panel configuration on every call, so
            // configuration changes show up in later events.
            e.PanelName = _server.PanelConfiguration.GetStruct<PanelFlash.SystemOptions>().PanelName;
            e.PanelSerial = _server.PanelConfiguration.GetStruct<PanelFlash.EthernetId>().Options.NetBiosName;
            return e.XmlSerialize();
        }

        // Event must be sent in XML format.
        private void Send(XmlDocument evnt, bool encrypt)
        {
            // Send the event to all of the listening clients.
            lock (_panelConnections)
            {
                // Each client gets the same document. The last argument is always passed as false.
                foreach (var c in _panelConnections)
                {
                    c.Key.Send(evnt, encrypt, false);
                }
            }
        }

        private void Send(Event evnt)
        {
            // The stored state and function strings are parsed back to enums without regard to
            // case. The ack value comes from the current flags, so an acked event replays with ack
            // true.
            _panelConnection.OnEvent(evnt.offnormal, (evnt.Flags & FLAG_ACK) != 0, evnt.address, evnt.category, evnt.troubleType, (EventState)Enum.Parse(typeof(EventState), evnt.eventState, true), (PointFunction)Enum.Parse(typeof(PointFunction), evnt.pointType, true), evnt.hardwareType, evnt.description);
        }

        // Lookup category of a given cached event.
        private int LookupCategory(string unique)
        {
            // A cached event gives its own category. Otherwise panel-level keys, which begin with
            // "panel", fall back to PointTrouble and all other keys to Disable.
            if (EventCache.TryGetValue(unique, out var value) && value != null)
            {
                return value.Category;
            }
            else if (unique.Substring(0, 5) == "panel")
            {
                return (int)EventCategoryEnum.PointTrouble;
            }
            else
            {
                return (int)EventCategoryEnum.Disable;
            }
        }

        private EventCategoryEnum GetCategoryValue(PointAddress address)
        {
            // The category comes from the configured point function. A point that is not
            // configured counts as Fire.
            var point = _server.PanelConfiguration.GetPoint(address.PLinkType, address.PLinkId, address.PointId, address.SubpointId);

            if (point != null)
            {
                var pointFunc = point.Function;
                var pointType = point.PointType;

                switch (pointFunc)
                {
                    case PanelFlash.PadDevicePointFunction.ContactInputSupervisory:
                        return EventCategoryEnum.Supervisory;
                    case PanelFlash.PadDevicePointFunction.AddressableDetectorHeatCombo:
                    case PanelFlash.PadDevicePointFunction.AddressableDetectorPhoto:
                    case PanelFlash.PadDevicePointFunction.AddressableDetectorHeatFixed:
                        // These detector functions give CO on a Pad100Cd point and Fire on any
                        // other point type.
                        return (pointType == PanelFlash.PadDevicePointType.Pad100Cd) ? EventCategoryEnum.CO : EventCategoryEnum.Fire;
                    case PanelFlash.PadDevicePointFunction.ContactInputCoAlarm:
                        return EventCategoryEnum.CO;
                    case PanelFlash.PadDevicePointFunction.ContactInputMedAlert:
                        return EventCategoryEnum.MedAlert;
                    case PanelFlash.PadDevicePointFunction.ContactInputTornadoAlert:
                        return EventCategoryEnum.TornadoAlert;
                    case PanelFlash.PadDevicePointFunction.ContactInputProcessAlert:
                        return EventCategoryEnum.ProcessAlert;
                    case PanelFlash.PadDevicePointFunction.ContactInputSecurityAlert:
                        return EventCategoryEnum.SecurityAlert;
                    case PanelFlash.PadDevicePointFunction.ContactInputAux:
                        return EventCategoryEnum.InputAux;
                    case PanelFlash.PadDevicePointFunction.InputEcs:
                        return EventCategoryEnum.EcsAlarm;
                    case PanelFlash.PadDevicePointFunction.Unused:
                        return EventCategoryEnum.PointTrouble;
                    default:
                        return EventCategoryEnum.Fire;
                }
            }
            else
            {
                // No configured point at this address, so the default is Fire.
                return EventCategoryEnum.Fire;
            }
        }

        // Function to clone another object
        private static T DeepClone<T>(T obj) where T : class
        {
            // A null input gives null. Otherwise the object is copied by a Json.NET serialize and
            // deserialize round trip.
            if (obj == null) return null;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(obj));
        }

        public async Task ResoundTask()
        {
            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                // When Dispose cancels the token, the pending Task.Delay throws
                // TaskCanceledException, so the loop ends through that exception rather than
                // through its while check.
                await Task.Delay(1000, _cancellationTokenSource.Token);
            }
        }

        public void Dispose()
        {
            // Stops the background loop. Client connections and the cache are left as they are.
            _cancellationTokenSource.Cancel();
        }
    }

    /// <summary>
    /// A StringWriter that reports UTF-8 as its encoding, so an XmlWriter writing into it declares
    /// utf-8 instead of StringWriter's default UTF-16.
    /// </summary>
    public sealed class StringWriterUtf8 : StringWriter
    {
        public StringWriterUtf8() { }

        public StringWriterUtf8(System.Text.StringBuilder builder) : base(builder, System.Globalization.CultureInfo.CurrentCulture) { }

        public override System.Text.Encoding Encoding
        {
            get
            {
                // Only the reported encoding changes. The text is still built in memory as a .NET
                // string.
                return System.Text.Encoding.UTF8;
            }
        }
    }
}
