/*
 * Turns a panel configuration into flat view objects. These are the connection settings, the
 * non-keypad bus devices with their valid points, and the zones that have a style set. After
 * building the devices and zones, the constructor maps each point to the zones listed in its slice
 * of the zone assignment pool, so GetPointsForZone can answer by zone number. PLinkDevice,
 * PLinkPoint and ZoneDevice are read-only snapshots taken at construction. A null configuration
 * gives empty devices, zones and map, port 32000, and empty serial and user code.
 */
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.ClientProtocol;

namespace Fenrevel.RennoVex.Panels
{
    public sealed class PanelConfigurationWrapper
    {
        #region Constructors

        /// <summary>
        /// Leaves PLinkDevices and Zones null and the non-nullable strings unset.
        /// </summary>
        public PanelConfigurationWrapper() { }

        public PanelConfigurationWrapper(PanelConfiguration? configuration, string? userCode = null, string? ipAddress = null)
        {
            Configuration = configuration;
            Name = Configuration?.GetStruct<SystemOptions>()?.PanelName;
            ApplicationName = Configuration?.GetStruct<SoftwareAndVersion>()?.ApplicationName;
            // Falls back to 32000 only when the configuration or its EthernetId structure is
            // missing.
            PortNumber = Configuration?.GetStruct<EthernetId>()?.PcConnectionPort ?? 32000;
            SerialNumber = Configuration?.GetStruct<EthernetId>()?.Options?.NetBiosName ?? string.Empty;
            // A user code passed in, even an empty one, wins over the one picked from the allowed
            // users.
            UserCode = userCode ?? GetUserCode();
            // Unlike the user code, an empty IP argument counts as missing, and the address is
            // then taken from the Ethernet options.
            IPAddress = !ipAddress.IsNullOrEmpty() ? ipAddress : GetIPAddress(Configuration?.GetStruct<EthernetId>()?.Options);

            // Keypads are left out; every other flash device record becomes a PLinkDevice.
            PLinkDevices = [.. Configuration?.Structures
                .OfType<IFlashDeviceRecord>()
                .Where(s => s.DeviceHeader.DeviceType != PLinkDeviceType.Keypad)
                .Select(d => new PLinkDevice(d)) ?? []];

            var zones = Configuration?.GetStruct<Zone>()?.ZoneData ?? [];
            // Each zone's number is its Array.IndexOf position in the full, unfiltered ZoneData
            // plus one, so unstyled entries leave gaps. If only entries 0 and 2 are styled, they
            // become zones 1 and 3.
            Zones = [.. zones
                .Where(z => z.ZoneStyle != default)
                .Select(z => new ZoneDevice(z, Array.IndexOf(zones, z) + 1))
                ];
            // Must run after PLinkDevices and Zones are set, because it reads both.
            MapPointsToZones();
        }

        #endregion

        #region Properties

        public PanelConfiguration? Configuration { get; }
        public string IPAddress { get; set; }
        public string? ApplicationName { get; }
        public string SerialNumber { get; set; }
        public string UserCode { get; set; }
        public string? Name { get; set; }
        public int PortNumber { get; set; }
        public IEnumerable<PLinkDevice> PLinkDevices { get; }
        public IEnumerable<ZoneDevice> Zones { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null, not an empty sequence, for a zone number with no entry. Every styled zone
        /// has at least an empty list.
        /// </summary>
        public IEnumerable<PLinkPoint> GetPointsForZone(int zoneNumber)
        {
            return _pointsToZonesMap.GetValueOrDefault(zoneNumber);
        }

        /// <summary>
        /// With DHCP on, only a user-configured alternate address is returned. With DHCP off, the
        /// static local address is returned. DHCP on with no alternate gives an empty string.
        /// </summary>
        public static string GetIPAddress(EthernetOptions? options)
        {
            if (options is null) return string.Empty;
            if (options.Flags.HasFlag(EthernetConfigurationFlags.DhcpEnabled) &&
                options.Flags.HasFlag(EthernetConfigurationFlags.UserConfiguredAlternateIPAddress))
            {
                return options.AlternateIPAddress.ToString();
            }
            if (!options.Flags.HasFlag(EthernetConfigurationFlags.DhcpEnabled))
            {
                return options.LocalIpAddress.ToString();
            }
            return string.Empty;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Prefers the first allowed user with the supervised PC Connect flag, then the first with
        /// plain PC Connect. HasFlag also matches users holding extra flags, unlike the exact check
        /// in GetUserCodeDetails.
        /// </summary>
        private string GetUserCode()
        {
            if (Configuration is null)
                return string.Empty;
            var defaultUser = Configuration.AllowedUsers.FirstOrDefault(u => u.AccessFlags.HasFlag(UserProfileAccessFlags.PcConnectSupervised));
            if (defaultUser is not null)
                return defaultUser.UserCode;
            defaultUser = Configuration.AllowedUsers.FirstOrDefault(u => u.AccessFlags.HasFlag(UserProfileAccessFlags.PcConnect));
            if (defaultUser is not null)
                return defaultUser.UserCode;

            return string.Empty;
        }

        private readonly Dictionary<int, List<PLinkPoint>> _pointsToZonesMap = [];

        private void MapPointsToZones()
        {
            if (Configuration is null) return;

            foreach (var z in Zones)
            {
                // Create empty point lists - easier to manage say we have zones with no points assigned.
                _pointsToZonesMap.Add(z.Number, []);
            }

            var zoneAssignmentPool = Configuration.GetStruct<ZoneAssignmentPool>();

            if (zoneAssignmentPool is not null)
            {
                foreach (var point in PLinkDevices
                    .Where(d => d.Points != null)
                    .SelectMany(d => d.Points!))
                {
                    // A point owns the pool entries from ZoneAssignmentIndex up to but not
                    // including index plus count. Index 4 with count 2 takes entries 4 and 5, each
                    // read as a zone number. A count of 0 gives an empty slice, and a range past
                    // the pool's end throws.
                    var start = point.ZoneAssignmentIndex;
                    var end = point.ZoneAssignmentIndex + point.ZoneAssignmentCount;
                    var points = zoneAssignmentPool.ZonePools[start..end];
                    foreach (var p in points)
                    {
                        // Pool entries naming a zone that is not in the map, such as an unstyled
                        // zone, are skipped by the null-conditional add.
                        var listOfPoints = _pointsToZonesMap.GetValueOrDefault(p);
                        listOfPoints?.Add(point);
                    }
                }
            }
        }

        #endregion
    }

    public sealed class PLinkDevice
    {
        internal PLinkDevice(IFlashDeviceRecord pLinkDevice)
        {
            _pLinkDevice = pLinkDevice;
            // Four-pair resistive expanders get a fixed localized name instead of their header
            // name.
            Name = _pLinkDevice.DeviceHeader.DeviceType is PLinkDeviceType.FourPairResistiveExpander
                ? Resources.Class_A_Expander
                : _pLinkDevice.DeviceHeader.Name;
            // An address of 255 becomes id 0 before the display address is built from the device
            // type and id.
            PLinkId = _pLinkDevice.DeviceHeader.Address == 255 ? 0 : _pLinkDevice.DeviceHeader.Address;
            Type = _pLinkDevice.DeviceHeader.DeviceType;
            Address = AddressConvert.PLinkAddress(Type, PLinkId);

            if (pLinkDevice is IFlashDeviceWithPointsRecord deviceWithPoints)
            {
                // A point's index is its Array.IndexOf position in the device's full point array,
                // so filtered-out points leave gaps. A record without points support leaves Points
                // null, while one whose points are null gets an empty list.
                Points = [.. deviceWithPoints.Points?.Where(IsValidPoint)
                    .Select(p => new PLinkPoint(this, p, Array.IndexOf(deviceWithPoints.Points, p))) ?? []];
            }
        }

        public int PLinkId { get; }
        public string Name { get; }
        public string Address { get; }
        public IEnumerable<PLinkPoint>? Points { get; }
        public PLinkDeviceType Type { get; }
        
        /// <summary>
        /// On Pad devices, a point passes if it is not of zone type and its function is not Unused,
        /// or if it is of alpha or event type whatever its function. On other devices, every point
        /// whose function is not Unused passes.
        /// </summary>
        private bool IsValidPoint(PointData point)
        {
            if(_pLinkDevice.DeviceHeader.DeviceType == PLinkDeviceType.Pad)
            {
                if(point.PointType != PadDevicePointType.Zone && point.Function != PadDevicePointFunction.Unused)
                    return true;
                return point.PointType == PadDevicePointType.Alpha || point.PointType == PadDevicePointType.Event;
            }
            return point.Function != PadDevicePointFunction.Unused;
        }

        private readonly IFlashDeviceRecord _pLinkDevice;
    }

    public sealed class PLinkPoint
    {
        internal PLinkPoint(PLinkDevice parentPLinkDevice, PointData point, int index)
        {
            Name = point.Name;
            PointType = point.PointType;
            PointFunction = point.Function;
            PointId = point.Address;
            // Points at index 127 or above use their sub-address; below that, -1 is passed to
            // AddressConvert instead.
            SubAddrId = index >= 127 ? point.SubAddress : -1;
            Address = AddressConvert.PointAddress(PointId, SubAddrId);
            ZoneAssignmentIndex = point.ZoneAssignmentIndex;
            ZoneAssignmentCount = point.ZoneAssignmentCount;
            // Combines the parent device's address with the same point address computed above.
            Uri = ObjectUri.Create(parentPLinkDevice.Address!, AddressConvert.PointAddress(PointId, SubAddrId));
        }

        private int SubAddrId { get; }
        /// <summary>
        /// Read by MapPointsToZones to slice the zone assignment pool.
        /// </summary>
        internal int ZoneAssignmentIndex { get; }
        internal int ZoneAssignmentCount { get; }
        public string Name { get; }
        public int PointId { get; }
        public string Address { get; }
        public ObjectUri Uri { get; }
        public PadDevicePointType PointType { get; }
        public PadDevicePointFunction PointFunction { get; }
    }

    public sealed class ZoneDevice
    {
        /// <summary>
        /// The wrapper passes the 1-based array position as zoneNumber.
        /// </summary>
        public ZoneDevice(ZoneData zone, int zoneNumber)
        {
            Name = zone.Name;
            ZoneStyle = zone.ZoneStyle;
            Number = zoneNumber;
        }

        public string Name { get; }
        public ZoneStyle ZoneStyle { get; }
        public int Number { get; }
    }
}
