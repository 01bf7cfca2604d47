/*
 * Answers browse and detail requests against a panel's configuration, addressed by slash-separated
 * URIs whose depth selects the panel, then a module or the zone folder, then a point or zone.
 * GetChildren lists one level. GetChildrenRecursive repeats GetChildren depth-first into one flat
 * list. GetInformation resolves a single address to a type, a name and labelled properties, built
 * by the Build…Information helpers. All three public queries read the settable Configuration
 * property and stop with NoConfigurationDatabase when it is null; DetectorStatus and the
 * connection callback are optional extras. The static helpers turn raw configuration values such
 * as styles, bit masks, tenths and 24-hour times into object type ids or display text.
 */
using Fenrevel.Core.Extensions;
using Fenrevel.Localization;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using System.Globalization;
using System.Text;
using DayOfWeek = Fenrevel.Panels.Configuration.PanelFlash.DayOfWeek;

namespace Fenrevel.Panels.Common.Discovery
{
    /// <summary>
    /// Holds no state besides the three settable properties, so they can be replaced between calls
    /// and each request reads their current values.
    /// </summary>
    public sealed class DiscoveryService
    {
        /// <summary>
        /// Chains through the overloads to the three-argument constructor with each omitted
        /// argument null; a null configuration makes every public query return
        /// NoConfigurationDatabase until Configuration is set.
        /// </summary>
        public DiscoveryService()
            : this(null, null)
        {
        }

        public DiscoveryService(PanelConfiguration? configuration)
            : this(configuration, null)
        {
        }

        public DiscoveryService(PanelConfiguration? configuration, DSDB? dectectorStatus)
            : this(configuration, dectectorStatus, null)
        {
        }

        /// <summary>
        /// Stores the arguments as given; all three may be null and are only tested when a request
        /// uses them.
        /// </summary>
        public DiscoveryService(PanelConfiguration? configuration, DSDB? detectorStatus, Func<PanelConnectionInformation>? getConnectionInformation)
        {
            Configuration = configuration;
            DetectorStatus = detectorStatus;
            GetConnnectionInformation = getConnectionInformation;
        }

        /// <summary>
        /// Source of every lookup; the public methods test it for null at entry, and the private
        /// helpers they reach rely on that test having passed.
        /// </summary>
        public PanelConfiguration? Configuration { get; set; }

        /// <summary>
        /// Optional live readings table, consulted only for points on Gen2SlcLoop modules; when
        /// null those points show only their configured flag properties.
        /// </summary>
        public DSDB? DetectorStatus { get; set; }

        /// <summary>
        /// Optional callback invoked once per panel information request; its result supplies the
        /// IP, port, user code and version values.
        /// </summary>
        public Func<PanelConnectionInformation>? GetConnnectionInformation { get; set; }

        /// <summary>
        /// Reads the zone table on every access and is true when at least one zone's style is not
        /// Unused; it decides whether the zone folder is listed beside the modules. It dereferences
        /// Configuration, so it is only read after the null check in GetChildren.
        /// </summary>
        private bool HasZones
        {
            get
            {
                return Configuration.GetStruct<Zone>().ZoneData.Any(z => z.ZoneStyle != ZoneStyle.Unused);
            }
        }

        /// <summary>
        /// "/" lists the panel, a one-segment path lists modules plus the zone folder, a module
        /// segment lists its points, and the zone segment lists zones; deeper paths give
        /// InvalidAddress. A well-formed module address with no matching record still returns
        /// Success with an empty list.
        /// </summary>
        public ChildrenResult GetChildren(string uri)
        {
            ChildrenResult result = new ChildrenResult();
            if (Configuration == null)
            {
                // Checked before the uri, so a missing configuration is reported even for a
                // malformed address.
                result.Result = DiscoveryResultStatus.NoConfigurationDatabase;
                return result;
            }

            // A null or empty uri is rejected here, before Substring(1) would fail on it.
            if (string.IsNullOrEmpty(uri))
            {
                result.Result = DiscoveryResultStatus.InvalidAddress;
                return result;
            }

            // The leading character is dropped before splitting, so "/" gives one empty segment
            // (the panel itself), "/X" gives one segment and "/X/Y" two; segments[0] is never
            // checked against the panel name.
            string[] segments = uri.Substring(1).Split('/');
            // E.g. "/A/B" splits into ["A", "B"], so level is 2 and lastSegment is "B"; "/" splits
            // into one empty string.
            int level = segments.Length;
            string lastSegment = segments.LastOrDefault() ?? string.Empty;

            // Root request: the only child is the panel, addressed by its NetBIOS name and typed
            // from the part number in its application name.
            if (level == 1 && string.IsNullOrEmpty(lastSegment))
            {
                result.Result = DiscoveryResultStatus.Success;
                result.Children.Add(new ChildrenResultEntry
                {
                    Address = Configuration.GetStruct<EthernetId>().Options.NetBiosName,
                    Name = Configuration.GetStruct<SystemOptions>().PanelName,
                    Type = GetPanelObjectType(Configuration.GetStruct<SoftwareAndVersion>())
                });
            }
            else if (level == 1)
            {
                // Any one-segment path other than "/" lands here; the segment's text is not
                // compared with anything, so each such path lists the same modules.
                result.Result = DiscoveryResultStatus.Success;

                var pLinkChildResults = new List<ChildrenResultEntry>();
                // Remote annunciator or XRM records are excluded here and again at the module
                // match below, so they are neither listed nor browsable.
                pLinkChildResults.AddRange(Configuration.GetPLinkStructList()
                    .Where(p => p.DeviceHeader.DeviceType != PLinkDeviceType.Remote_Annunciator_Or_XRM)
                    .Select(c => new ChildrenResultEntry
                    {
                        Address = AddressConvert.PLinkAddress(c.DeviceHeader.DeviceType, GetPLinkAddress(c)),
                        Name = c.DeviceHeader.Name,
                        Type = GetPLinkObjectType(c)
                    }));
                if (HasZones)
                {
                    // The zone folder joins the same sort as the modules, so its position comes
                    // from its type order in GetPLinkSortKey.
                    pLinkChildResults.Add(new ChildrenResultEntry
                    {
                        Address = AddressConvert.ZoneSegment,
                        Name = AddressConvert.ZoneSegmentName,
                        Type = ObjectTypeId.ZonePlaceholder
                    });
                }
                // Sorting uses GetPLinkSortKey, so entries whose address starts with "#" come
                // before all others, then type order, then name.
                result.Children.AddRange(pLinkChildResults.OrderBy(GetPLinkSortKey));
            }
            else if (level == 2 && segments[1] != AddressConvert.ZoneSegment)
            {
                // Success is set before the lookup, so an unparsable segment or an unmatched
                // module still reports Success with no children.
                result.Result = DiscoveryResultStatus.Success;

                PLinkDeviceType moduleType;
                int moduleIndex;
                if (AddressConvert.PLinkInfoFromAddress(lastSegment, out moduleType, out moduleIndex))
                {
                    // The loop does not stop at the first match, so records sharing type and
                    // address would each contribute their points.
                    foreach (var pLink in Configuration.GetPLinkStructList())
                    {
                        if (pLink.DeviceHeader.DeviceType != PLinkDeviceType.Remote_Annunciator_Or_XRM &&
                            moduleType == pLink.DeviceHeader.DeviceType &&
                            PLinkAddressIsEqual(pLink, moduleIndex))
                        {
                            // A module whose record does not carry points matches but adds no
                            // children.
                            var points = pLink as IFlashDeviceWithPointsRecord;
                            if (points != null)
                            {
                                var childResults = new List<ChildrenResultEntry>();

                                // Points that Configuration.IsValidPoint rejects are left out of
                                // the listing.
                                foreach (PointData point in points.Points.Where(p => Configuration.IsValidPoint(points, p)))
                                {
                                    // Points at array positions below 127 get no sub-address (-1),
                                    // so only the later entries carry a sub-address in their child
                                    // address.
                                    int subPointIndex = GetSubAddress(points, point);
                                    // The point address and the sub-address (or -1) are joined by
                                    // AddressConvert.PointAddress; GetInformation parses them back
                                    // with PointInfoFromAddress at depth three.
                                    string address = AddressConvert.PointAddress(point.Address, subPointIndex);

                                    childResults.Add(new ChildrenResultEntry
                                    {
                                        Address = address,
                                        Name = point.Name,
                                        Type = GetPointObjectType(moduleType, moduleIndex, point.Address, subPointIndex)
                                    });
                                }

                                // Children of each module are ordered by point name, not by point
                                // address.
                                result.Children.AddRange(childResults.OrderBy(entry => entry.Name));
                            }
                        }
                    }
                }
            }
            else if (level == 2 && segments[1] == AddressConvert.ZoneSegment)
            {
                // This listing does not consult HasZones; if no zone passes the style test below,
                // the result is Success with no children.
                result.Result = DiscoveryResultStatus.Success;

                var zoneArray = Configuration.GetStruct<Zone>().ZoneData;
                // Zone addresses are 1-based: array slot i-1 becomes child "i", capped by both
                // MaximumNumberOfZones and the array length.
                for (int i = 1; i <= Zone.MaximumNumberOfZones && i <= zoneArray.Length; i++)
                {
                    var childResults = new List<ChildrenResultEntry>();
                    // A style of 0 is skipped; the list holds at most one entry per pass, so the
                    // OrderBy does not reorder anything and children stay in zone-number order.
                    if (zoneArray[i-1].ZoneStyle != 0)
                    {
                        // The child address is the zone number as invariant text, e.g. slot 0
                        // becomes "1".
                        var childResult = new ChildrenResultEntry
                        {
                            Address = i.ToString(CultureInfo.InvariantCulture),
                            Name = zoneArray[i-1].Name,
                            Type = GetZoneObjectType(zoneArray[i - 1].ZoneStyle)
                        };

                        childResults.Add(childResult);
                    }
                    result.Children.AddRange(childResults.OrderBy(entry => entry.Name));
                }
            }
            else
            {
                // Paths of three or more segments land here, so asking for the children of a point
                // or zone yields InvalidAddress; during a recursive walk that status ends the
                // walk.
                result.Result = DiscoveryResultStatus.InvalidAddress;
            }

            return result;
        }

        /// <summary>
        /// Only the configuration is checked up front; uri validation happens in the first
        /// GetChildren call, whose failure status becomes the result.
        /// </summary>
        public ChildrenRecursiveResult GetChildrenRecursive(string uri)
        {
            ChildrenRecursiveResult result = new ChildrenRecursiveResult();
            if (Configuration == null)
            {
                result.Result = DiscoveryResultStatus.NoConfigurationDatabase;
                return result;
            }

            // The recursion fills result in place, so children gathered before a failure stay in
            // the list.
            BuildChildrenRecursiveInternal(uri, result);
            return result;
        }

        /// <summary>
        /// Depth-first walk that appends each child before descending into it, so a parent always
        /// precedes its descendants in the flat list. The first non-Success status stops the walk
        /// and is the one reported.
        /// </summary>
        private void BuildChildrenRecursiveInternal(string uri, ChildrenRecursiveResult result)
        {
            // Each level calls GetChildren afresh, so a deep tree repeats the configuration
            // lookups once per node that has children.
            var childrenResult = GetChildren(uri);

            // Each call overwrites the shared status, so after the walk it holds the status of the
            // last GetChildren call made, which is Success unless one failed and stopped the walk.
            result.Result = childrenResult.Result;
            if (result.Result == DiscoveryResultStatus.Success)
            {
                foreach (var child in childrenResult.Children)
                {
                    // Avoids a double slash when the starting uri is "/" or already ends with one.
                    string child_uri = uri.EndsWith("/") ? uri + child.Address : uri + "/" + child.Address;
                    ObjectType type = ObjectTypes.Get(child.Type);

                    // The entry is added before any descent, which keeps the
                    // parent-before-descendants order of the flat list.
                    result.Children.Add(new ChildrenRecursiveResultEntry
                    {
                        Uri = child_uri,
                        Type = child.Type,
                        Name = child.Name
                    });

                    // Recursion relies on ObjectTypes to say which types have children; points and
                    // zones are expected to be leaves, which bounds the depth at three levels.
                    if (type.HasChildren())
                    {
                        BuildChildrenRecursiveInternal(child_uri, result);
                    }

                    // Checked after each child so a failure deep in the tree unwinds through every
                    // level without visiting further siblings.
                    if (result.Result != DiscoveryResultStatus.Success)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only failures assign Result here; successful lookups keep the status the new
        /// InformationResult starts with.
        /// </summary>
        public InformationResult GetInformation(string uri)
        {
            InformationResult result = new InformationResult();
            if (Configuration == null)
            {
                result.Result = DiscoveryResultStatus.NoConfigurationDatabase;
                return result;
            }

            if (string.IsNullOrEmpty(uri))
            {
                result.Result = DiscoveryResultStatus.InvalidAddress;
                return result;
            }

            string[] segments = uri.Substring(1).Split('/');
            // Address is the last segment as given, even when the lookup later fails.
            result.Address = segments.LastOrDefault() ?? string.Empty;

            switch (segments.Length)
            {
                // One segment covers both "/" and "/anything"; the segment is not checked, so both
                // describe the local panel.
                case 1:
                    {
                        BuildPanelInformation(result);
                        break;
                    }
                case 2:
                    {
                        // The zone folder itself has no properties, only a fixed name and the zone
                        // type.
                        if (segments[1] != AddressConvert.ZoneSegment)
                        {
                            PLinkDeviceType deviceType;
                            int deviceIndex;
                            // The type pattern also rejects a null record, so an unknown module
                            // index gives InvalidAddress rather than an exception.
                            if (AddressConvert.PLinkInfoFromAddress(segments[1], out deviceType, out deviceIndex) &&
                                Configuration.GetPLink(deviceType, deviceIndex) is IFlashDeviceRecord deviceRecord)
                            {
                                // Any record reaching here has already matched the parsed type and
                                // index through Configuration.GetPLink.
                                BuildPLinkInformation(result, deviceRecord);
                            }
                            else
                            {
                                result.Result = DiscoveryResultStatus.InvalidAddress;
                            }
                        }
                        else
                        {
                            // Fixed text here, while GetChildren names the same folder with
                            // AddressConvert.ZoneSegmentName.
                            result.Name = "Zones";
                            result.Type = ObjectTypeId.ZonePlaceholder;
                        }
                        break;
                    }
                case 3:
                    {
                        if (segments[1] != AddressConvert.ZoneSegment)
                        {
                            PLinkDeviceType deviceType;
                            int deviceIndex;
                            int pointIndex;
                            int subPointIndex;

                            // Both the module segment and the point segment must parse; the point
                            // segment yields the point address and sub-address passed to GetPoint.
                            if (AddressConvert.PLinkInfoFromAddress(segments[1], out deviceType, out deviceIndex) &&
                                AddressConvert.PointInfoFromAddress(segments[2], out pointIndex, out subPointIndex))
                            {
                                var point = Configuration.GetPoint(deviceType, deviceIndex, pointIndex, subPointIndex);
                                if (point != null)
                                {
                                    // The point can exist while the module is not a points-bearing
                                    // record; that case falls through to InvalidAddress below.
                                    if (Configuration.GetPLink(deviceType, deviceIndex) is IFlashDeviceWithPointsRecord pLinkRecord)
                                    {
                                        BuildPointInformation(result, pLinkRecord, point);
                                        // This break leaves the switch, skipping the
                                        // InvalidAddress assignment that follows.
                                        break;
                                    }
                                }

                                // Reached when the point is missing or the module record carries
                                // no points; the successful case left the switch above.
                                result.Result = DiscoveryResultStatus.InvalidAddress;
                            }
                            else
                            {
                                result.Result = DiscoveryResultStatus.InvalidAddress;
                            }
                        }
                        else
                        {
                            int moduleIndex;
                            int subPointIndex;
                            // Zone numbers reuse the point address parser; the parsed sub-address
                            // is not used.
                            if (AddressConvert.PointInfoFromAddress(segments[2], out moduleIndex, out subPointIndex))
                            {
                                // The zone number is passed unchanged to GetZone, which is
                                // 1-based like the zones GetChildren lists, up to and including
                                // MaximumNumberOfZones.
                                if (moduleIndex <= Zone.MaximumNumberOfZones)
                                {
                                    // Only the upper bound is tested at this point; smaller
                                    // numbers go straight to the zone lookup.
                                    BuildZoneInformation(result, moduleIndex);
                                }
                                else
                                {
                                    result.Result = DiscoveryResultStatus.InvalidAddress;
                                }
                            }
                            else
                            {
                                result.Result = DiscoveryResultStatus.InvalidAddress;
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Four or more segments are invalid; GetChildren never produces such
                        // addresses.
                        result.Result = DiscoveryResultStatus.InvalidAddress;
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// A stored address of 255 is shown as 0 (see GetPLinkAddress), so a requested index of 0
        /// must also match 255 to round-trip.
        /// </summary>
        private static bool PLinkAddressIsEqual(IFlashDeviceRecord device, int address)
        {
            // && binds tighter than ||, so this is an exact match or index 0 against a stored 255:
            // index 0 matches stored 0 and stored 255, index 255 matches only stored 255.
            return device.DeviceHeader.Address == address ||
                address == 0 && device.DeviceHeader.Address == 255;
        }

        /// <summary>
        /// Position in the Points array, not the point's own address, decides whether a sub-address
        /// applies; IndexOf uses the default equality of PointData.
        /// </summary>
        private static int GetSubAddress(IFlashDeviceWithPointsRecord pLink, PointData point)
        {
            // IndexOf gives -1 for a point not found in the array, which is also below 127 and
            // yields no sub-address. E.g. the entry at position 127 returns its own SubAddress,
            // the one at 126 returns -1.
            if (Array.IndexOf(pLink.Points, point) < 127)
            {
                return -1;
            }

            return point.SubAddress;
        }

        /// <summary>
        /// Maps a stored 255 to 0 and passes every other value through, e.g. 12 stays 12; used for
        /// both the child address and the displayed Address property.
        /// </summary>
        private static int GetPLinkAddress(IFlashDeviceRecord pLink)
        {
            if (pLink.DeviceHeader.Address != 255)
            {
                return pLink.DeviceHeader.Address;
            }

            return 0;
        }

        private static ObjectTypeId GetPLinkObjectType(IFlashDeviceRecord pLink)
        {
            // Module type ids are built from family 1 plus the raw device type value, so a new
            // device type needs a matching ObjectTypes entry.
            return (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 1, (uint)pLink.DeviceHeader.DeviceType);
        }

        /// <summary>
        /// E.g. an application name of two words split by one space passes its first word to
        /// GetDeviceTypeByPartNumber; a name containing a double space splits into three tokens and
        /// gives 0.
        /// </summary>
        private static ObjectTypeId GetPanelObjectType(SoftwareAndVersion softwareAndVersion)
        {
            // Only an application name of exactly two space-separated tokens is accepted; the
            // first token is read as a part number. Anything else yields type 0.
            string[] versionTokens = softwareAndVersion.ApplicationName.Split(' ');
            if (versionTokens.Length != 2)
            {
                return 0;
            }

            return PanelSerialNumber.GetDeviceTypeByPartNumber(versionTokens[0]);
        }

        /// <summary>
        /// Returns Unknown when there is no configuration or no point at that address; the point is
        /// fetched again, so callers must pass the same indices that GetChildren used.
        /// </summary>
        private ObjectTypeId GetPointObjectType(PLinkDeviceType moduleType, int moduleIndex, int pointIndex, int subPointIndex)
        {
            if (Configuration?.GetPoint(moduleType, moduleIndex, pointIndex, subPointIndex) is PointData point)
            {
                var function = point.Function;
                // Functions in the AvcAcr..Ackr_Flow range share function codes across point
                // types, so the point type goes in the upper byte: e.g. type 3, function 0x41
                // gives 0x341. This relies on the enum values in that range staying contiguous.
                if (function >= PadDevicePointFunction.SplitModule && function <= PadDevicePointFunction.SensorWithDuctRelay)
                {
                    return (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 2, ((uint)point.PointType << 8) + (uint)point.Function);
                }
                else
                {
                    // Outside the range the function code alone is the type value, so the point
                    // type does not affect it.
                    return (ObjectTypeId)NetworkIdentifier.Create(NetworkTypeId.Fenrevel, 2, (uint)point.Function);
                }
            }

            return ObjectTypeId.Unknown;
        }

        private static ObjectTypeId GetZoneObjectType(ZoneStyle style)
        {
            // The dictionary is rebuilt on every call; styles not listed map to Unknown.
            var typeMap = new Dictionary<ZoneStyle, ObjectTypeId>
            {
                { ZoneStyle.Unused, ObjectTypeId.ZoneUnused },
                { ZoneStyle.Alarm, ObjectTypeId.AlarmZone },
                { ZoneStyle.Supervisory, ObjectTypeId.SupervisoryZone },
                { ZoneStyle.PositiveAlarmSequence, ObjectTypeId.PosAlarmSeqZone },
                { ZoneStyle.Aux, ObjectTypeId.AuxZone },
                { ZoneStyle.Releasing, ObjectTypeId.ReleasingZone },
                { ZoneStyle.Firedrill, ObjectTypeId.FireDrillZone },
                { ZoneStyle.SystemAlarm, ObjectTypeId.SysAlarmZone },
                { ZoneStyle.SystemSupervisory, ObjectTypeId.SysSupervisoryZone },
                { ZoneStyle.SystemTrouble, ObjectTypeId.SysTroubleZone },
                { ZoneStyle.AlarmSignal, ObjectTypeId.AlarmSignalZone },
                { ZoneStyle.Alert, ObjectTypeId.AlertZone },
                { ZoneStyle.Waterflow, ObjectTypeId.WaterflowZone },
                { ZoneStyle.CoAlarm, ObjectTypeId.COAlarmZone },
                { ZoneStyle.CoSupervisory, ObjectTypeId.COSupervisoryZone },
                { ZoneStyle.SmokeControl, ObjectTypeId.SmkCtrlZone },
                { ZoneStyle.Ecs, ObjectTypeId.EcsZone },
                { ZoneStyle.NetworkPage, ObjectTypeId.NetworkPageZone },
                { ZoneStyle.Trouble, ObjectTypeId.TroubleZone },
                { ZoneStyle.Fsae, ObjectTypeId.FsaeZone },
            };

            return typeMap.GetValueOrDefault(style, ObjectTypeId.Unknown);
        }

        /// <summary>
        /// Folds three sort fields into one string so a single OrderBy orders modules and the zone
        /// folder: internal flag, then type order, then name.
        /// </summary>
        private static string GetPLinkSortKey(ChildrenResultEntry entry)
        {
            var type = ObjectTypes.Get(entry.Type);
            // Addresses beginning with "#" sort first and use InternalOrder; D9 zero-padding makes
            // the numeric order compare correctly as text, e.g. 7 becomes "000000007".
            var internalKey = entry.Address.StartsWith("#", ignoreCase: true, CultureInfo.InvariantCulture) ? "0" : "1";
            var typeOrder = internalKey == "0" ? type.InternalOrder : type.Order;

            // E.g. a non-internal entry whose type order is 12 and name is "Loop" gives
            // "1:000000012:Loop"; ties on order then compare by name with the default string
            // comparer.
            return $"{internalKey}:{typeOrder:D9}:{entry.Name}";
        }

        /// <summary>
        /// Relies on Configuration being non-null; GetInformation calls it only after that check.
        /// </summary>
        private void BuildPanelInformation(InformationResult result)
        {
            // Connection details are optional; without the callback the IP, port, user code and
            // version properties are added with null values.
            var connectionInformation = GetConnnectionInformation?.Invoke();
            var softwareAndVersion = Configuration.GetStruct<SoftwareAndVersion>();
            var systemOptions = Configuration.GetStruct<SystemOptions>();
            // The Ethernet id and its options are read with null checks, so a missing entry gives
            // a null serial number rather than an exception.
            string? netBiosName = Configuration.GetStruct<EthernetId>()?.Options?.NetBiosName;

            result.Type = GetPanelObjectType(softwareAndVersion);
            result.Name = systemOptions?.PanelName;

            // The serial number property carries the NetBIOS name, the same value GetChildren uses
            // as the panel's address.
            result.Add(PropertyKeys.PanelSerialNumber, Resources.Serial_Number, netBiosName);

            result.Add(PropertyKeys.PanelIpAddress, Resources.IP_Address, connectionInformation?.IPAddress);
            result.Add(PropertyKeys.PanelPort, Resources.Port, connectionInformation?.Port);
            result.Add(PropertyKeys.PanelUserCode, Resources.User_Code, connectionInformation?.UserCode);
            result.Add(PropertyKeys.PanelVersion, Resources.Version, connectionInformation?.Version);

            // Network, panel and UDP details appear only when a network definition struct exists.
            var panelConfig = Configuration.GetStruct<NetworkDefinition>();
            if (panelConfig != null)
            {
                result.Add(PropertyKeys.PanelNetworkId, Resources.Network_ID, systemOptions.NetworkId);
                result.Add(PropertyKeys.PanelPanelId, Resources.Panel_ID, systemOptions.PanelId);

                // PanelId is 1-based; 0 or an id past the table gives index out of range, and the
                // panel-specific entries are then omitted.
                var index = systemOptions.PanelId - 1;
                PanelDefinition? panelDefinition = null;
                if (0 <= index && index < panelConfig.Panels.Length)
                {
                    // E.g. PanelId 2 reads Panels[1].
                    panelDefinition = panelConfig.Panels[index];
                    result.Add(PropertyKeys.PanelDisplayPanelName, Resources.Display_Panel_Name, panelDefinition.PanelName);
                    result.Add(PropertyKeys.PanelBuildingAssignment, Resources.Building_Assignment, panelDefinition.BuildingAssignment);

                    // BuildingAssignment is also 1-based, with 0 meaning no building, so the
                    // building name is only added for 1..Buildings.Length.
                    if (0 < panelDefinition.BuildingAssignment && panelDefinition.BuildingAssignment <= panelConfig.Buildings.Length)
                    {
                        // E.g. an assignment of 1 reads Buildings[0].
                        result.Add(PropertyKeys.PanelBuildingName, Resources.Building_Name, panelConfig.Buildings[panelDefinition.BuildingAssignment - 1].BuildingName);
                    }
                }

                // The UDP ports are added whenever the network definition exists, even when the
                // panel index was out of range.
                result.Add(PropertyKeys.PanelUdpServerPort, Resources.UDP_Server_Port, panelConfig.ServerPort);
                result.Add(PropertyKeys.PanelUdpClientPort, Resources.UDP_Client_Port, panelConfig.ClientPort);
            }
        }

        /// <summary>
        /// Everything comes from the record, so no configuration lookup is needed. Device types
        /// without a case below get only type, name and address.
        /// </summary>
        private static void BuildPLinkInformation(InformationResult result, IFlashDeviceRecord pLink)
        {
            result.Type = GetPLinkObjectType(pLink);
            result.Name = pLink.DeviceHeader.Name;

            // The address shown uses the same 255-to-0 mapping as the child address.
            result.Add(PropertyKeys.PLinkAddress, Resources.Address, GetPLinkAddress(pLink));

            switch (pLink.DeviceHeader.DeviceType)
            {
                case PLinkDeviceType.Vm1000:
                    {
                        // The cast assumes every NanoBACS_Router record is a Vm1000; any other
                        // record type makes vm1000 null and the next line throws.
                        var vm1000 = pLink as Vm1000;
                        result.Add(PropertyKeys.PLinkNetworkId, Resources.Network_ID, vm1000.DeviceOptions.Ethernet.NetBiosName);
                        // With DHCP set, the static IP, gateway and mask are not reported since
                        // they are not in effect.
                        if ((vm1000.DeviceOptions.Ethernet.Flags & EthernetConfigurationFlags.DhcpEnabled) != 0)
                        {
                            result.Add(PropertyKeys.PLinkLocalIp, Resources.Local_IP, Resources.Obtain_Automatically);
                        }
                        else
                        {
                            // With static addressing the three addresses are reported as text from
                            // their ToString forms.
                            result.Add(PropertyKeys.PLinkLocalIp, Resources.Local_IP, vm1000.DeviceOptions.Ethernet.LocalIP.ToString());
                            result.Add(PropertyKeys.PLinkGateway, Resources.Gateway, vm1000.DeviceOptions.Ethernet.DefaultGateway.ToString());
                            result.Add(PropertyKeys.PLinkSubnetMask, Resources.Subnet_Mask, vm1000.DeviceOptions.Ethernet.NetworkSubmask.ToString());
                        }

                        // The four Sb24 bits of the option mask are each reported as a separate
                        // boolean property.
                        result.Add(PropertyKeys.PLinkSb24_1, Resources.SB24_1, vm1000.DeviceOptions.Mask.HasFlag(Sb24Flags._1));
                        result.Add(PropertyKeys.PLinkSb24_2, Resources.SB24_2, vm1000.DeviceOptions.Mask.HasFlag(Sb24Flags._2));
                        result.Add(PropertyKeys.PLinkSb24_3, Resources.SB24_3, vm1000.DeviceOptions.Mask.HasFlag(Sb24Flags._3));
                        result.Add(PropertyKeys.PLinkSb24_4, Resources.SB24_4, vm1000.DeviceOptions.Mask.HasFlag(Sb24Flags._4));

                        break;
                    }
                case PLinkDeviceType.ModeIO_or_ModeIII_P_LINK:
                case PLinkDeviceType.ModeIII_P_LINK_2:
                    {
                        // For these modules header flag bit 1 means IP dialer enabled and bit 0
                        // selects primary over secondary reporting.
                        result.Add(PropertyKeys.PLinkIpDialerEnabled, Resources.IP_Dialer_Enabled, (pLink.DeviceHeader.Flags & 2) != 0);
                        // E.g. header flags of 3 report the IP dialer as enabled and Primary
                        // reporting; flags of 0 report disabled and Secondary.
                        result.Add(PropertyKeys.PLinkReportingTechnology, Resources.Reporting_Technology, (pLink.DeviceHeader.Flags & 1) != 0 ? Resources.Primary : Resources.Secondary);
                        break;
                    }
                case PLinkDeviceType.SPN_1000:
                case PLinkDeviceType.FPP:
                case PLinkDeviceType.Tri_Voice_Power_Supply:
                    {
                        // The three types share one case; only FPP adds the backup scheme, and all
                        // three report output voltage.
                        if (pLink.DeviceHeader.DeviceType == PLinkDeviceType.FPP)
                        {
                            string backupScheme = Resources.Unknown;
                            // The backup scheme bits are tested in order 1, 2, 4; the first set
                            // bit wins, and none set gives Unknown.
                            if ((pLink.DeviceHeader.Flags & 1) != 0)
                            {
                                // E.g. flags of 6 skip this test and pick Built_In, since bit 1 is
                                // tested before bit 2.
                                backupScheme = Resources.No_Backup_Scheme;
                            }
                            else if ((pLink.DeviceHeader.Flags & 2) != 0)
                            {
                                backupScheme = Resources.Built_In;
                            }
                            else if ((pLink.DeviceHeader.Flags & 4) != 0)
                            {
                                backupScheme = Resources.BUA1000;
                            }
                            result.Add(PropertyKeys.PLinkBackupScheme, Resources.Backup_Scheme, backupScheme);
                        }

                        // Header flag bit 3 selects 70 V; clear means 25 V.
                        result.Add(PropertyKeys.PLinkOutputVoltage, Resources.Output_Voltage,
                            (pLink.DeviceHeader.Flags & 8) != 0 ? Resources._70V : Resources._25V);

                        break;
                    }
            }
        }

        private void BuildPointInformation(InformationResult result, IFlashDeviceWithPointsRecord pLink, PointData point)
        {
            // The module is looked up again by its displayed address, so a stored 255 becomes 0
            // and is matched back by GetPoint.
            int pLinkAddress = GetPLinkAddress(pLink);
            // -1 when the point sits below array position 127; that value suppresses the
            // SubAddress property and the base-device readings further down.
            int pointSubAddress = GetSubAddress(pLink, point);
            // The descriptor from ObjectTypes supplies both the result type and the HasPhoto,
            // HasHeat and HasCO answers that select the sensor groups.
            var objectType = ObjectTypes.Get(GetPointObjectType(pLink.DeviceHeader.DeviceType, pLinkAddress, point.Address, pointSubAddress));

            result.Type = objectType.TypeId;
            result.Name = point.Name;

            // The point's own address is reported, independent of its position in the Points
            // array.
            result.Add(PropertyKeys.PointAddress, Resources.Address, point.Address);
            if (pointSubAddress != -1)
            {
                result.Add(PropertyKeys.PointSubAddress, Resources.SubAddress, pointSubAddress);
            }

            // ZoneAssignmentIndex is used unchecked as an index into ZonePools; a pool value of 0
            // means no zone, otherwise it is a 1-based zone number.
            ushort zoneAssignment = Configuration.GetStruct<ZoneAssignmentPool>()?.ZonePools[point.ZoneAssignmentIndex] ?? 0;
            if (0 != zoneAssignment)
            {
                // E.g. a pool value of 3 reads ZoneData[2] and reports the zone address "3".
                string zoneName = Configuration.GetStruct<Zone>()?.ZoneData[zoneAssignment-1].Name ?? string.Empty;
                result.Add(PropertyKeys.PointFirstZoneName, Resources.First_Zone, zoneName);
                result.Add(PropertyKeys.PointFirstZoneAddress, Resources.First_Zone_Address, zoneAssignment.ToString());
            }

            // Only Gen2SlcLoop modules consult DetectorStatus; every other module type goes
            // straight to the common flag properties.
            if (pLink.DeviceHeader.DeviceType == PLinkDeviceType.Gen2SlcLoop)
            {
                // Live detector readings exist only for sensor modules; without a status table or
                // an entry, only the common flag properties are shown.
                var detectorStatusEntry = DetectorStatus?.Get(pLinkAddress, point.Address);
                // The lookup key is the displayed module address and the point address, without
                // the sub-address, so all sub-addressed points of one device share an entry.
                if (detectorStatusEntry != null)
                {
                    // Run time, protocol and dates belong to the base device, so sub-addressed
                    // points skip them.
                    if (pointSubAddress == -1)
                    {
                        // These four readings are added before the flag properties, which fixes
                        // their place in the property order.
                        result.Add(PropertyKeys.PointRunTime, Resources.Sensor_RunTime, detectorStatusEntry.RunTime);
                        result.Add(PropertyKeys.PointProtocol, Resources.SLC_Protocol, detectorStatusEntry.Protocol);
                        result.Add(PropertyKeys.PointDeviceDate, Resources.Device_Date, detectorStatusEntry.DeviceDate);
                        result.Add(PropertyKeys.PointSmartBaseDate, Resources.Smart_Base_Date, detectorStatusEntry.SmartBaseDate);
                    }

                    // Each path of this method calls this once, so every point shows the flag
                    // properties unless its type is an input module; here they sit between the
                    // base-device readings and the sensor groups.
                    AddCommonFlagProperties(objectType, point, result);

                    // Each sensor group is shown only when the type has that sensor and the
                    // reading is present; an empty reading string counts as absent.
                    if (objectType.HasPhoto() &&
                        detectorStatusEntry.Photo != null &&
                        !string.IsNullOrEmpty(detectorStatusEntry.Photo.Current))
                    {
                        // The current photo reading gets a fixed " Obscured" suffix; the other
                        // photo values are added as stored.
                        result.Add(PropertyKeys.PointPhotoCurrent, Resources.Photo_Current, $"{detectorStatusEntry.Photo.Current} Obscured");
                        result.Add(PropertyKeys.PointPhotoPeak, Resources.Photo_Peak, detectorStatusEntry.Photo.Peak);
                        result.Add(PropertyKeys.PointPhotoDaySensitivity, Resources.Photo_Day_Sensitivity, detectorStatusEntry.Photo.DaySensitivity);
                        result.Add(PropertyKeys.PointPhotoNightSensitivity, Resources.Photo_Night_Sensitivity, detectorStatusEntry.Photo.NightSensitivity);
                        result.Add(PropertyKeys.PointPhotoDrift, Resources.Photo_Drift, detectorStatusEntry.Photo.Drift);
                        result.Add(PropertyKeys.PointPhotoDriftLimit, Resources.Photo_Drift_Limit, detectorStatusEntry.Photo.DriftLimit);
                        result.Add(PropertyKeys.PointPhotoDriftAlert, Resources.Photo_Drift_Alert, detectorStatusEntry.Photo.DriftAlert);
                        result.Add(PropertyKeys.PointPhotoNfpaCompliant, Resources.Photo_NFPA_Compliant, detectorStatusEntry.Photo.NFPACompliant);
                    }

                    // Heat presence is judged by AlarmSetPoint, whereas the photo and CO groups
                    // test Current.
                    if (objectType.HasHeat() &&
                        detectorStatusEntry.Heat != null &&
                        !string.IsNullOrEmpty(detectorStatusEntry.Heat.AlarmSetPoint))
                    {
                        // The low-temperature signal option reuses the Class B circuit flag bit on
                        // heat points.
                        result.Add(PropertyKeys.PointHeatSignalForLowTemperature, Resources.Signal_for_Low_Temperature, point.Flags.HasFlag(PointDataFlags.LowTempTrouble));
                        result.Add(PropertyKeys.PointHeatCurrent, Resources.Heat_Current, detectorStatusEntry.Heat.Current);
                        result.Add(PropertyKeys.PointHeatPeak, Resources.Heat_Peak, detectorStatusEntry.Heat.Peak);
                        result.Add(PropertyKeys.PointHeatAlarmSetPoint, Resources.Heat_Alarm_Set_Point, detectorStatusEntry.Heat.AlarmSetPoint);
                        result.Add(PropertyKeys.PointHeatLowSetPoint, Resources.Heat_Low_Set_Point, detectorStatusEntry.Heat.LowSetPoint);
                        result.Add(PropertyKeys.PointHeatLowPeak, Resources.Heat_Low_Peak, detectorStatusEntry.Heat.LowPeak);
                        result.Add(PropertyKeys.PointHeatRorPeak, Resources.Heat_ROR_Peak, detectorStatusEntry.Heat.RORPeak);
                    }

                    if (objectType.HasCO() &&
                        detectorStatusEntry.CO != null &&
                        !string.IsNullOrEmpty(detectorStatusEntry.CO.Current))
                    {
                        // The nine CO values are added in a fixed order once the group passes its
                        // presence test.
                        result.Add(PropertyKeys.PointCoLifeRemaining, Resources.CO_Life_Remaining, detectorStatusEntry.CO.LifeRemaining);
                        result.Add(PropertyKeys.PointCoCurrent, Resources.CO_Current, detectorStatusEntry.CO.Current);
                        result.Add(PropertyKeys.PointCoPeak, Resources.CO_Peak, detectorStatusEntry.CO.Peak);
                        result.Add(PropertyKeys.PointCoSeventyPpmTimer, Resources.CO_70_ppm_Timer, detectorStatusEntry.CO.SeventyPPMTimer);
                        result.Add(PropertyKeys.PointCoSeventyPpmPeak, Resources.CO_70_ppm_Peak, detectorStatusEntry.CO.SeventyPPMPeak);
                        result.Add(PropertyKeys.PointCoOneFiftyPpmTimer, Resources.CO_150_ppm_Timer, detectorStatusEntry.CO.OneFiftyPPMTimer);
                        result.Add(PropertyKeys.PointCoOneFiftyPpmPeak, Resources.CO_150_ppm_Peak, detectorStatusEntry.CO.OneFiftyPPMPeak);
                        result.Add(PropertyKeys.PointCoFourHundredPpmTimer, Resources.CO_400_ppm_Timer, detectorStatusEntry.CO.FourHundredPPMTimer);
                        result.Add(PropertyKeys.PointCoFourHundredPpmPeak, Resources.CO_400_ppm_Peak, detectorStatusEntry.CO.FourHundredPPMPeak);
                    }
                }
                else
                {
                    // Without a detector status entry the sensor groups cannot be shown, so only
                    // the flags are added.
                    AddCommonFlagProperties(objectType, point, result);
                }
            }
            else
            {
                // Non-sensor modules never show live readings.
                AddCommonFlagProperties(objectType, point, result);
            }
        }

        /// <summary>
        /// Input modules do not get these four flag properties; any new input module type must be
        /// added to the exclusion list.
        /// </summary>
        private static void AddCommonFlagProperties(ObjectType objectType, PointData point, InformationResult result)
        {
            var type = objectType.TypeId;
            // The exclusion compares the descriptor's TypeId, so a point is excluded only when its
            // computed type is one of these six ids.
            if (type != ObjectTypeId.Input_Module &&
                type != ObjectTypeId.CLIP1_Input_Module &&
                type != ObjectTypeId.CLIP2_Input_Module &&
                type != ObjectTypeId.CLIP3_Input_Module &&
                type != ObjectTypeId.CLIP4_Input_Module &&
                type != ObjectTypeId.OSI1_Input_Module)
            {
                result.Add(PropertyKeys.PointSupervisory, Resources.Supervisory, point.Flags.HasFlag(PointDataFlags.Supervisory));
                result.Add(PropertyKeys.PointAlarmVerification, Resources.Alarm_Verification, point.Flags.HasFlag(PointDataFlags.AlarmVerification));
                result.Add(PropertyKeys.PointSlcBlinkDisabled, Resources.SLC_Blink_Disabled, point.Flags.HasFlag(PointDataFlags.SlcBlinkDisabled));
                result.Add(PropertyKeys.PointClassAEnabled, Resources.Class_A_Enabled, point.Flags.HasFlag(PointDataFlags.ClassAEnabled));
            }
        }

        /// <summary>
        /// Takes the zone number as parsed from the address; Configuration must be non-null.
        /// </summary>
        private void BuildZoneInformation(InformationResult result, int zoneAddress)
        {
            // An unknown zone leaves the result with Success status and no properties.
            var zone = Configuration.GetZone(zoneAddress);
            if (zone != null)
            {
                // Type and name are set only when the zone exists, so an unknown zone leaves both
                // unset.
                result.Type = GetZoneObjectType(zone.ZoneStyle);
                result.Name = zone.Name;

                // The zone number shown is the requested one, not a value read from the zone
                // record.
                result.Add(PropertyKeys.ZoneNumber, Resources.Zone_Number, zoneAddress);
                // Style and pattern text come from the lookup helpers below, which give an empty
                // string for an unmapped value.
                result.Add(PropertyKeys.ZoneStyle, Resources.Style, ToStyle(zone.ZoneStyle));
                result.Add(PropertyKeys.ZoneAlarmCount, Resources.Alarm_Count, zone.AlarmCount);
                result.Add(PropertyKeys.ZoneSilenceable, Resources.Silenceable, zone.Flags.HasFlag(ZoneFlags.Silenceable));
                result.Add(PropertyKeys.ZoneSilenceAlert, Resources.Silence_Alert, zone.Flags.HasFlag(ZoneFlags.AlertsAreSilent));
                result.Add(PropertyKeys.ZoneLatching, Resources.Latching, zone.Flags.HasFlag(ZoneFlags.Latching));
                result.Add(PropertyKeys.ZoneLocal, Resources.Local, zone.Flags.HasFlag(ZoneFlags.Local));
                result.Add(PropertyKeys.ZoneOutputPattern, Resources.Output_Pattern, ToPattern(zone.OutputPattern));
                // Day and night sensitivities are stored in tenths of a percent; the heat
                // sensitivities are whole degrees F.
                result.Add(PropertyKeys.ZoneDaySensitivity, Resources.Day_Sensitivity, ToSensitivityPercent(zone.DaySensitivity));
                result.Add(PropertyKeys.ZoneNightSensitivity, Resources.Night_Sensitivity, ToSensitivityPercent(zone.NightSensitivity));
                result.Add(PropertyKeys.ZoneHeatSensitivity, Resources.Heat_Sensitivity, ToSensitivityTemperature(zone.HeatSensitivity));
                result.Add(PropertyKeys.ZoneLowTemperatureHeatSensitivity, Resources.Low_Temperature_Heat_Sensitivity, ToSensitivityTemperature(zone.LowTempHeatSensitivity));
                result.Add(PropertyKeys.ZoneEnablePad100Ror, Resources.Enable_PAD100_ROR, zone.Flags.HasFlag(ZoneFlags.HeatsAreRateOfRise));
                result.Add(PropertyKeys.ZoneComboHeatSensitivity, Resources.Fixed_ROR_Heat_Sensitivity, ToSensitivityTemperature(zone.ComboHeatSensitivity));
                // Auto-silence and silence-inhibit timers are reported in minutes; restore,
                // activation, pre-release and manual release timers in seconds.
                result.Add(PropertyKeys.ZoneAutoSilenceMinTimer, Resources.Auto_Silence_Timer, ToMin(zone.AutoSilenceTimer));
                result.Add(PropertyKeys.ZoneSilenceInhibitMinTimer, Resources.Silence_Inhibit_Timer, ToMin(zone.SilenceInhibitTimer));
                result.Add(PropertyKeys.ZoneRestoreDelaySecTimer, Resources.Restore_Delay, ToSec(zone.RestoreDelayTimer));
                result.Add(PropertyKeys.ZoneActivationDelaySecTimer, Resources.Relay_Activation_Delay, ToSec(zone.ActivationDelayTimer));
                result.Add(PropertyKeys.ZoneAbortSwitchStyle, Resources.Abort_Type, ToAbortStyle(zone.AbortSwitchStyle));
                result.Add(PropertyKeys.ZonePredischargeSecTimer, Resources.Prerelease_Timer, ToSec(zone.PreDischargeTimer));
                result.Add(PropertyKeys.ZonePredischargeOutputPattern, Resources.Prerelease_Pattern, ToPattern(zone.PreDischargeOutputPattern));
                result.Add(PropertyKeys.ZoneManRelPredischargeSecTimer, Resources.Manual_Release_Timer, ToSec(zone.ManualReleaseDischargeTimer));
                result.Add(PropertyKeys.ZoneManualReleaseAbortAllowed, Resources.Manual_Release_Abort_Allowed, zone.Flags.HasFlag(ZoneFlags.ManualReleaseAbortAllowed));
                // Soak time is in whole minutes unless the deci-second flag is set, then in
                // tenths: 125 gives "12.5 min".
                result.Add(PropertyKeys.ZoneSoakTime, Resources.Soak_Time, ToSoakTimeMin(zone.Flags, zone.SoakTime));

                if (zone.ZoneStyle == ZoneStyle.SmokeControl)
                {
                    // The options are used without a null check, so every smoke control zone is
                    // expected to have options.
                    var options = Configuration.GetSmokeControlOptions(zoneAddress);

                    // The frequency label is added for every smoke control zone, including
                    // disabled schedules.
                    result.Add(PropertyKeys.ZoneTestFrequency, Resources.Smoke_Control_Automatic_Test_Frequency, ToScheduleFrequency(options.SmokeControlSchedule.Frequency));
                    // Each frequency reports only the fields it uses; Disabled reports no schedule
                    // fields, and an unlisted value behaves the same.
                    switch (options.SmokeControlSchedule.Frequency)
                    {
                        // Daily needs only a start time.
                        case Frequency.Daily:
                            {
                                result.Add(PropertyKeys.ZoneTestTime, Resources.Smoke_Control_Automatic_Test_Start_Time, ToTimeOfDay(options.SmokeControlSchedule.StartTime));
                                break;
                            }
                        case Frequency.Weekly:
                            {
                                result.Add(PropertyKeys.ZoneTestDays, Resources.Smoke_Control_Automatic_Test_Days, ToScheduleWeekDayMask(options.SmokeControlSchedule.DayOfWeek));
                                result.Add(PropertyKeys.ZoneTestTime, Resources.Smoke_Control_Automatic_Test_Start_Time, ToTimeOfDay(options.SmokeControlSchedule.StartTime));
                                break;
                            }
                        case Frequency.Monthly:
                            {
                                // Monthly adds the day as invariant text while Yearly adds the raw
                                // value, so the two properties carry different value types.
                                result.Add(PropertyKeys.ZoneTestDayOfMonth, Resources.Smoke_Control_Automatic_Test_Day_of_Month, options.SmokeControlSchedule.DateOfMonth.ToString(CultureInfo.InvariantCulture));
                                result.Add(PropertyKeys.ZoneTestTime, Resources.Smoke_Control_Automatic_Test_Start_Time, ToTimeOfDay(options.SmokeControlSchedule.StartTime));
                                break;
                            }
                        case Frequency.Yearly:
                            {
                                // Months appear as a comma-separated list built from the month bit
                                // mask.
                                result.Add(PropertyKeys.ZoneTestMonths, Resources.Smoke_Control_Automatic_Test_Months, ToScheduleMonthMask(options.SmokeControlSchedule.Month));
                                result.Add(PropertyKeys.ZoneTestDayOfMonth, Resources.Smoke_Control_Automatic_Test_Day_of_Month, options.SmokeControlSchedule.DateOfMonth);
                                result.Add(PropertyKeys.ZoneTestTime, Resources.Smoke_Control_Automatic_Test_Start_Time, ToTimeOfDay(options.SmokeControlSchedule.StartTime));
                                break;
                            }
                        case Frequency.Disabled:
                        {
                                break;
                        }
                    }
                    // Validation time and the two option flags are added after the schedule
                    // whatever the frequency.
                    result.Add(PropertyKeys.ZoneValidationTime, Resources.Smoke_Control_Validation_Time, ToSec(options.TimerDuration));
                    result.Add(PropertyKeys.ZoneEnabledLedStatusTracking, Resources.Smoke_Control_Enable_LED_Status_Tracking, options.Flags.HasFlag(SmokeControlZoneOptionsFlags.EnableStatusLedTracking));
                    result.Add(PropertyKeys.ZoneAllowMultipleActivations, Resources.Smoke_Control_Allow_Multiple_Activations, options.Flags.HasFlag(SmokeControlZoneOptionsFlags.AllowMultipleActivations));
                }
            }
        }

        /// <summary>
        /// Unlike GetZoneObjectType, which falls back to Unknown, an unmapped style gives an empty
        /// string here; the map is rebuilt on each call.
        /// </summary>
        private static string ToStyle(ZoneStyle value)
        {
            var map = new Dictionary<ZoneStyle, string>
            {
                { ZoneStyle.Unused, Resources.Unused },
                { ZoneStyle.Alarm, Resources.Alarm },
                { ZoneStyle.Supervisory, Resources.Supervisory },
                { ZoneStyle.PositiveAlarmSequence, Resources.Pos_Alarm_Seq },
                { ZoneStyle.Aux, Resources.Aux },
                { ZoneStyle.Releasing, Resources.Releasing },
                { ZoneStyle.Firedrill, Resources.Fire_Drill },
                { ZoneStyle.SystemAlarm, Resources.Sys_Alarm },
                { ZoneStyle.SystemSupervisory, Resources.Sys_Supervisory },
                { ZoneStyle.SystemTrouble, Resources.Sys_Trouble },
                { ZoneStyle.AlarmSignal, Resources.Alarm_Signal },
                { ZoneStyle.Alert, Resources.Alert },
                { ZoneStyle.Waterflow, Resources.Waterflow },
                { ZoneStyle.CoAlarm, Resources.CO_Alarm },
                { ZoneStyle.CoSupervisory, Resources.CO_Supervisory },
                { ZoneStyle.SmokeControl, Resources.Smoke_Control },
                { ZoneStyle.Ecs, Resources.ECS },
                { ZoneStyle.NetworkPage, Resources.Network_Page },
                { ZoneStyle.Trouble, Resources.Trouble },
                { ZoneStyle.Fsae, Resources.FSAE },
            };

            if (map.TryGetValue(value, out string? res))
            {
                return res;
            }

            return string.Empty;
        }

        /// <summary>
        /// Unmapped abort styles give an empty string, matching the other text lookups.
        /// </summary>
        private static string ToAbortStyle(AbortSwitchStyle value)
        {
            var map = new Dictionary<AbortSwitchStyle, string>
            {
                { AbortSwitchStyle.None, Resources.None },
                { AbortSwitchStyle.Iri, Resources.IRI },
                { AbortSwitchStyle.Uli, Resources.ULI },
                { AbortSwitchStyle.Nyc, Resources.NYC },
                { AbortSwitchStyle.Ahj, Resources.AHJ },
            };

            if (map.TryGetValue(value, out string? res))
            {
                return res;
            }

            return string.Empty;
        }

        /// <summary>
        /// Integer division splits the tenths: 7 gives "0.7 %", 255 gives "25.5 %".
        /// </summary>
        private static string ToSensitivityPercent(byte value)
        {
            // Stored in tenths of a percent: 25 gives "2.5 %".
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1} %", value/10, value%10);
        }

        /// <summary>
        /// Whole degrees with a fixed "F" suffix; invariant formatting keeps the text independent
        /// of the machine's culture.
        /// </summary>
        private static string ToSensitivityTemperature(byte value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} F", value);
        }

        /// <summary>
        /// Formats the raw count with a unit suffix, e.g. 30 gives "30 sec".
        /// </summary>
        private static string ToSec(ushort value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} sec", value);
        }

        /// <summary>
        /// E.g. 15 gives "15 min"; no unit conversion is applied.
        /// </summary>
        private static string ToMin(ushort value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} min", value);
        }

        /// <summary>
        /// Without the flag the value is whole minutes, e.g. 5 gives "5 min"; with it, 5 gives "0.5
        /// min".
        /// </summary>
        private static string ToSoakTimeMin(ZoneFlags flags, ushort value)
        {
            if ((flags & ZoneFlags.SoakTimerIn6SecUnits) == 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} min", value);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1} min", value / 10, value % 10);
            }
        }

        /// <summary>
        /// Unmapped patterns give an empty string, as in the other lookup helpers.
        /// </summary>
        private static string ToPattern(ZoneOutputPattern value)
        {
            var map = new Dictionary<ZoneOutputPattern, string>
            {
                { ZoneOutputPattern.Constant, Resources.Constant },
                { ZoneOutputPattern.Ansi, Resources.ANSI },
                { ZoneOutputPattern.MarchCode, Resources.March_Code },
                { ZoneOutputPattern.DoubleTime, Resources.Double_Time },
                { ZoneOutputPattern.AnsiTemp4, Resources.ANSI_Temp_4 },
            };
            if (map.TryGetValue(value, out string? res))
            {
                return res;
            }

            return string.Empty;
        }

        /// <summary>
        /// Disabled has its own entry, so only values outside the five listed give an empty string.
        /// </summary>
        private static string ToScheduleFrequency(Frequency value)
        {
            var map = new Dictionary<Frequency, string>
            {
                { Frequency.Disabled, Resources.Disabled },
                { Frequency.Daily, Resources.Daily },
                { Frequency.Weekly, Resources.Weekly },
                { Frequency.Monthly, Resources.Monthly },
                { Frequency.Yearly, Resources.Yearly },
            };
            if (map.TryGetValue(value, out string? res))
            {
                return res;
            }

            return string.Empty;
        }

        /// <summary>
        /// Puts the separator only between items, never before the first.
        /// </summary>
        private static void Append(StringBuilder baseValue, string addOn, string separator)
        {
            // Testing the builder's length means the first item goes in bare, e.g. appending "A"
            // then "B" with ", " gives "A, B".
            if (baseValue.Length != 0)
            {
                baseValue.Append(separator);
            }

            baseValue.Append(addOn);
        }

        /// <summary>
        /// Each set bit of the mask is one month, bit 0 for January; bits above 11 and bits with no
        /// map entry are ignored. E.g. 0x0005 gives "Jan, Mar".
        /// </summary>
        private static string ToScheduleMonthMask(Month value)
        {
            var map = new Dictionary<Month, string>
            {
                { Month.January, Resources.Jan },
                { Month.February, Resources.Feb },
                { Month.March, Resources.Mar },
                { Month.April, Resources.Apr },
                { Month.May, Resources.May },
                { Month.June, Resources.June },
                { Month.July, Resources.July },
                { Month.August, Resources.Aug },
                { Month.September, Resources.Sept },
                { Month.October, Resources.Oct },
                { Month.November, Resources.Nov },
                { Month.December, Resources.Dec },
            };
            var result = new StringBuilder();
            // Bits are walked from 0 to 11, so months come out in bit order regardless of the
            // map's order.
            for (ushort month = 0; month < 12; month++)
            {
                ushort bit = (ushort)(1 << month);
                if (((ushort)value & bit) != 0)
                {
                    // The lookup casts the single bit to Month, so a month is named only if its
                    // enum value equals that bit.
                    if (map.TryGetValue((Month)bit, out string? value1))
                    {
                        Append(result, value1, ", ");
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Each set bit is one day, bit 0 for Sunday; the top bit is ignored. An empty mask gives
        /// an empty string.
        /// </summary>
        private static string ToScheduleWeekDayMask(DayOfWeek value)
        {
            var map = new Dictionary<DayOfWeek, string>
            {
                { DayOfWeek.Sunday, Resources.Sunday },
                { DayOfWeek.Monday, Resources.Monday },
                { DayOfWeek.Tuesday, Resources.Tuesday },
                { DayOfWeek.Wednesday, Resources.Wednesday },
                { DayOfWeek.Thursday, Resources.Thursday },
                { DayOfWeek.Friday, Resources.Friday },
                { DayOfWeek.Saturday, Resources.Saturday },
            };
            var result = new StringBuilder();
            // Bits 0 to 6 are tested in order, e.g. 0x41 lists the entries for bit 0 and then bit
            // 6.
            for (byte weekDay = 0; weekDay < 7; weekDay++)
            {
                byte bit = (byte)(1 << weekDay);
                if (((byte)value & bit) != 0)
                {
                    // As with months, a day is named only when its enum value equals the single
                    // bit being tested.
                    if (map.TryGetValue((DayOfWeek)bit, out string? value1))
                    {
                        Append(result, value1, ", ");
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Converts a 24-hour value to 12-hour form: hour 0 gives 12 AM, 12 gives 12 PM, 13 gives
        /// 01 PM.
        /// </summary>
        private static string ToTimeOfDay(TimeOfDay value)
        {
            // Hours 12 and above are PM and lose 12, then hour 0 becomes 12, e.g. 23:05 gives
            // "11:05 PM" and 0:30 gives "12:30 AM".
            var isPm = value.Hour > 11;
            var hour = (int)(isPm ? value.Hour - 12u : value.Hour);
            hour = hour == 0 ? 12 : hour;

            // Hour and minutes are zero-padded to two digits, and the AM/PM text is fixed rather
            // than taken from Resources.
            return string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2} {2}", hour, value.Minutes, isPm ? "PM" : "AM");
        }
    }
}
