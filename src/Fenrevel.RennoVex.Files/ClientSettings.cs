/*
 * Holds one client's settings, which ClientSettingsFile stores as JSON in client.dat. A new object
 * starts with groups 1, live paging on, no excluded categories and BsiuReleasingPanelId 0, which
 * equals NoReleasingPanelId, so no releasing panel is assigned.
 */
namespace Fenrevel.RennoVex.Files
{
    using System.Collections.Generic;

    public sealed class ClientSettings
    {
        public string Uri { get; set; }
        public string? Name { get; set; }
        public string? DatabasePassword { get; set; }
        public string? AudioClientIPAddress { get; set; }
        public OperatingModeSetting OperatingMode { get; set; } = OperatingModeSetting.NetworkDisplayUnitOrBsiu;
        public int ResponsibilityGroup { get; set; } = 1;
        public int MonitoredPanelGroup { get; set; } = 1;
        public const int NoReleasingPanelId = 0;
        public int BsiuReleasingPanelId { get; set; }
        public bool CanLivePage { get; set; } = true;
        public int? FloorOverviewId { get; set; }
        public HashSet<int> ExcludedSignalCategories { get; set; } = new HashSet<int>();
    }
}
