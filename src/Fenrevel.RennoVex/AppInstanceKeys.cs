/*
 * Holds fixed string keys, one per application kind, as static read-only properties that return
 * the same literal on every read. The PanelServer and IntelliViewPanels values do not follow the
 * naming of their properties.
 */
namespace Fenrevel.RennoVex
{
    public static class AppInstanceKeys
    {
        public static string Studio { get; } = "RennoVexStudio";
        public static string Client { get; } = "RennoVexClient";
        public static string AudioServer { get; } = "RennoVexAudio";
        public static string BacnetServer { get; } = "RennoVexBacnet";
        public static string PanelServer { get; } = "FenrevelServer";
        public static string IntelliViewPanels { get; } = "RennoVexCloud";
        public static string BacnetConfigurationServer { get; } = "RennoVexBacnetConfig";
    }
}
